using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Tools.IoC.Attributes;
using Braletor.Goujianwu.Tools.IoC.Extensions;
using Xunit;

namespace Tools.Tests
{
    public class ContainerTests
    {
        public interface IClock { }

        public interface IAlarm { }

        public class Clock : IClock, IAlarm
        {
            /// <summary>
            /// The constructor is private, yet Singleton still builds Clock, so the container does
            /// not need public constructors.
            /// </summary>
            private Clock() { }
        }

        public class Page { }

        public interface IRecentList { }

        /// <summary>
        /// RegisterServiceImplementations finds this class through the attribute, even though it is
        /// internal.
        /// </summary>
        [ServiceImplementation(typeof(IRecentList))]
        internal class RecentList : IRecentList { }

        public class Shelf
        {
            public Shelf()
            {
                Built = "without clock";
            }

            /// <summary>
            /// Which constructor runs depends on whether IClock resolves. With it unregistered, the
            /// parameterless one is used (see the test of unregistered types).
            /// </summary>
            public Shelf(IClock clock)
            {
                Built = "with clock";
            }

            public string Built { get; }
        }

        public class Desk
        {
            /// <summary>
            /// The property is private, so injection does not depend on its visibility.
            /// </summary>
            [Inject]
            private IClock Clock { get; set; }

            public IClock GetClock() => Clock;
        }

        public interface IStamp { }

        public class Stamp : IStamp { }

        /// <summary>
        /// A ContainerObject is injected when constructed with new, not only when the container
        /// builds it. The private property of this base class is filled for a derived TaxForm.
        /// </summary>
        public abstract class Form : ContainerObject
        {
            [Inject]
            private IStamp Stamp { get; set; }

            public IStamp GetStamp() => Stamp;
        }

        public class TaxForm : Form { }

        [Fact]
        public void SingletonResolvesOneInstanceWhileRegisterBuildsOneEachTime()
        {
            var container = new SimpleContainer();
            container.Singleton<IClock, Clock>();
            container.Register<Page>();

            // A singleton gives the same instance on every call; Register gives a new one.
            Assert.Same(container.GetService<IClock>(), container.GetService<IClock>());
            Assert.NotSame(container.GetService<Page>(), container.GetService<Page>());
        }

        [Fact]
        public void TwoServiceSingletonSharesOneInstance()
        {
            var container = new SimpleContainer();
            // One registration under two service types shares one Clock between them.
            container.Singleton<IClock, IAlarm, Clock>();

            Assert.Same(container.GetService<IClock>(), container.GetService<IAlarm>());
        }

        [Fact]
        public void AttributedClassesOfAnAssemblyAreRegisteredAsSingletons()
        {
            var container = new SimpleContainer();
            container.RegisterServiceImplementations(typeof(ContainerTests).Assembly);

            Assert.IsType<RecentList>(container.GetService<IRecentList>());
            Assert.Same(container.GetService<IRecentList>(), container.GetService<IRecentList>());
        }

        [Fact]
        public void UnregisteredTypeResolvesToNullAndItsConstructorIsSkipped()
        {
            var container = new SimpleContainer();
            container.Register<Shelf>();

            Assert.Null(container.GetService<IClock>());
            Assert.Equal("without clock", container.GetService<Shelf>().Built);

            container.Singleton<IClock, Clock>();
            Assert.Equal("with clock", container.GetService<Shelf>().Built);
        }

        [Fact]
        public void CreatedInstancesGetTheirInjectProperties()
        {
            var container = new SimpleContainer();
            container.Singleton<IClock, Clock>();
            container.Register<Desk>();

            Assert.Same(container.GetService<IClock>(), container.GetService<Desk>().GetClock());
        }

        [Fact]
        public void ContainerObjectsGetInjectPropertiesOfBaseClassesWhenConstructed()
        {
            // This registers on the static container shared by everything in the process, so the
            // registration outlives this test.
            SimpleContainer.Container.Singleton<IStamp, Stamp>();

            Assert.Same(SimpleContainer.Container.GetService<IStamp>(), new TaxForm().GetStamp());
        }
    }
}
