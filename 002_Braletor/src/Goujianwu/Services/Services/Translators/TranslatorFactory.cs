/*
 * Dispatches translation requests to the translator registered for a source and target language.
 * The constructor scans the executing assembly for concrete ITranslator types other than itself,
 * and registers each one that carries a TranslatorAttribute under its language pair as a creator
 * backed by a Lazy instance. Translate looks up the pair, builds the translator through the
 * container on first use and forwards the call; an unregistered pair yields a failed result.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Services.Attributes;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.Goujianwu.Services.Services.Translators
{
    internal class TranslatorFactory : LogObject, ITranslator
    {
        /// <summary>
        /// Language pair to a creator that returns the single lazily made translator for that type.
        /// </summary>
        private ConcurrentDictionary<LanguagePair, Func<ITranslator>> _translators;

        public TranslatorFactory()
        {
            Assembly.GetExecutingAssembly().GetConcreteSubTypesOf(typeof(ITranslator)).Where(type => type != typeof(TranslatorFactory)).ToList().ForEach(type =>
            {
                if (type.GetCustomAttribute<TranslatorAttribute>() is TranslatorAttribute attribute  )
                {
                    // Lazy makes the container create each translator once, on first lookup; an
                    // exception from the factory is cached and rethrown on later lookups.
                    var translator = new Lazy<ITranslator>(() => Container.CreateInstance(type) as ITranslator);

                    var languagePair = new LanguagePair(attribute.Source, attribute.Target);
                    
                    Func<ITranslator> creator = () => translator.Value;

                    // When two types declare the same pair, the one enumerated later replaces the
                    // earlier.
                    Translators.AddOrUpdate(languagePair, k => creator, (k, v) => creator);
                }
            });
        }

        private ConcurrentDictionary<LanguagePair, Func<ITranslator>> Translators => _translators ?? (_translators = new ConcurrentDictionary<LanguagePair, Func<ITranslator>>());

        public async Task<ResultWrapper<string>> Translate(string text, Language source, Language target)
        {
            var innerTranslator = GetTranslator(source, target);
            
            // A null translator, from a missing pair, a failed creation or a created object that
            // is not an ITranslator, becomes a failed result with the original text.
            return innerTranslator != null ? await innerTranslator.Translate(text, source, target) : ResultWrapper.CreateByBoolean(false, text, "translator not found");
        }
        
        private ITranslator GetTranslator(Language source, Language target)
        {
            try
            {
                // Creation happens inside this try, so container errors are logged and give null.
                return Translators.TryGetValue(new LanguagePair(source, target), out Func<ITranslator> translator) ? translator() : null;
            }
            catch (Exception e)
            {
                Error(e);

                return null;
            }
        }
        
        private class LanguagePair
        {
            private Language Source { get; }
            
            private Language Target { get; }

            public LanguagePair(Language source, Language target)
            {
                Source = source;

                Target = target;
            }

            public override bool Equals(object obj)
            {
                return obj is LanguagePair languagePair ? Equals(languagePair) : false;
            }

            public override int GetHashCode()
            {
                // Combines both enum values; for example, underlying values 1 and 2 give 397 ^ 2 =
                // 399. Equal pairs always hash the same, as dictionary keys require.
                return ((int)Source * 397) ^ (int)Target;
            }
            
            private bool Equals(LanguagePair other)
            {
                return Source == other.Source && Target == other.Target;
            }
            
            public static bool operator ==(LanguagePair left, LanguagePair right)
            {
                // Resolves to static object.Equals, which treats two nulls as equal and one null
                // as unequal, and otherwise calls the override above.
                return Equals(left, right);
            }

            public static bool operator !=(LanguagePair left, LanguagePair right)
            {
                return !Equals(left, right);
            }
        }
    }
}
