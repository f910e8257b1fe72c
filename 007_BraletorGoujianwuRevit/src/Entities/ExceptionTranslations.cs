/*
 * Fixed Chinese message strings for display to the user, one for each failure case named by the
 * constant. Each is a const, so its value is compiled into every assembly that references it, and
 * changing a text means rebuilding those assemblies as well.
 */
namespace Braletor.Goujianwu.Revit.Entities
{
    public class ExceptionTranslations
    {
        public const string ElbowFittingFailedExceptionTranslation = "无法创建弯头连接，请调整连接点或者管道之间的间隔，然后重试";

        public const string CurveLengthTooSmallExceptionTranslation = "出现过短管线，请调整管线长度、位置或重新设置参数，然后重试";

        public const string ReservedSpaceOutOfCurveExceptionTranslation = "打断距离超出管线";

        public const string FailToGetElbowExceptionTranslation = "没有找到合适的弯头";

        public const string FailToGetTeeExceptionTranslation = "没有找到合适的三通";

        public const string RingDetectedExceptionTranslation = "存在闭合环路，请修改后重试";

        public const string RollingOnRingNotSupportExceptionTranslation = "闭合环路上暂不支持弯翻";

        public const string CurvesTypeInconsistentExceptionTranslation = "所选管线必须是相同类型";

        /// <summary>
        /// Holds the same text as ConnectionNotSupportedExceptionTranslation below; editing one
        /// does not change the other.
        /// </summary>
        public const string NotImplementationConnectionExceptionTranslation = "所选管道不支持连接";

        public const string ConnectionNotSupportedExceptionTranslation = "所选管道不支持连接";

        public const string ViewNotSupportedExceptionTranslation = "当前视图不支持此操作";

        public const string OutOfRevitDesignLimitsExceptionTranslation = "超出Revit空间范围";

        public const string CurveLengthNotEnoughExceptionTranslation = "管线长度不足，请调整管线长度、位置，或重新设置参数，然后重试";

        public const string ZeroRollingOffsetExceptionTranslation = "起翻高度为0";

        public const string DefaultElbowNotSetExceptionTranslation = "没有设置默认弯头,无法完成连接";

        public const string DefaultTeeNotSetExceptionTranslation = "没有设置默认三通,无法完成连接";

        public const string DefaultCrossNotSetExceptionTranslation = "没有设置默认四通,无法完成连接";

        public const string DefaultTransitionNotSetExceptionTranslation = "没有设置默认变径管,无法完成连接";
    }
}
