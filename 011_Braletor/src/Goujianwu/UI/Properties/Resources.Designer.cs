namespace Braletor.Goujianwu.UI.Properties {
    /// <summary>
    ///   一个强类型的资源类，用于查找本地化的字符串等。
    /// </summary>
    // 此类是由 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        /// <summary>
        ///   返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Braletor.Goujianwu.UI.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   使用此强类型资源类，为所有资源查找
        ///   重写当前线程的 CurrentUICulture 属性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Bitmap arrow {
            get {
                object obj = ResourceManager.GetObject("arrow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap arrow_16_00b1d1 {
            get {
                object obj = ResourceManager.GetObject("arrow_16_00b1d1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap arrow_down {
            get {
                object obj = ResourceManager.GetObject("arrow_down", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap arrow_left {
            get {
                object obj = ResourceManager.GetObject("arrow_left", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap arrow_num_down {
            get {
                object obj = ResourceManager.GetObject("arrow_num_down", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap arrow_num_up {
            get {
                object obj = ResourceManager.GetObject("arrow_num_up", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap attention {
            get {
                object obj = ResourceManager.GetObject("attention", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap capslock {
            get {
                object obj = ResourceManager.GetObject("capslock", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap close_12_3b3b3b {
            get {
                object obj = ResourceManager.GetObject("close_12_3b3b3b", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap close_12_fa5a5a {
            get {
                object obj = ResourceManager.GetObject("close_12_fa5a5a", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap close_16_8892a0 {
            get {
                object obj = ResourceManager.GetObject("close_16_8892a0", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap close_16_ffffff {
            get {
                object obj = ResourceManager.GetObject("close_16_ffffff", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap close_6_3b3b3b {
            get {
                object obj = ResourceManager.GetObject("close_6_3b3b3b", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap close_6_fa5a5a {
            get {
                object obj = ResourceManager.GetObject("close_6_fa5a5a", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap default_thumbnail {
            get {
                object obj = ResourceManager.GetObject("default_thumbnail", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap delete_16_3b3b3b {
            get {
                object obj = ResourceManager.GetObject("delete_16_3b3b3b", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap delete_16_999999 {
            get {
                object obj = ResourceManager.GetObject("delete_16_999999", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap delete_16_cccccc {
            get {
                object obj = ResourceManager.GetObject("delete_16_cccccc", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap delete_16_fa5a5a {
            get {
                object obj = ResourceManager.GetObject("delete_16_fa5a5a", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap delete_16_ffffff {
            get {
                object obj = ResourceManager.GetObject("delete_16_ffffff", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap done {
            get {
                object obj = ResourceManager.GetObject("done", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap edit_16_3b3b3b {
            get {
                object obj = ResourceManager.GetObject("edit_16_3b3b3b", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap edit_16_999999 {
            get {
                object obj = ResourceManager.GetObject("edit_16_999999", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap edit_16_cccccc {
            get {
                object obj = ResourceManager.GetObject("edit_16_cccccc", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap edit_16_fa5a5a {
            get {
                object obj = ResourceManager.GetObject("edit_16_fa5a5a", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap edit_16_ffffff {
            get {
                object obj = ResourceManager.GetObject("edit_16_ffffff", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap empty_upload {
            get {
                object obj = ResourceManager.GetObject("empty_upload", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap guide_upload {
            get {
                object obj = ResourceManager.GetObject("guide_upload", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_add_16_000000 {
            get {
                object obj = ResourceManager.GetObject("icon_add_16_000000", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_add_16_ffffff {
            get {
                object obj = ResourceManager.GetObject("icon_add_16_ffffff", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_add_32_3978f4 {
            get {
                object obj = ResourceManager.GetObject("icon_add_32_3978f4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_add_32_4b4b4b {
            get {
                object obj = ResourceManager.GetObject("icon_add_32_4b4b4b", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_arrow_16_999999 {
            get {
                object obj = ResourceManager.GetObject("icon_arrow_16_999999", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_catalog_16_000000 {
            get {
                object obj = ResourceManager.GetObject("icon_catalog_16_000000", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_catalog_16_fa5a5a {
            get {
                object obj = ResourceManager.GetObject("icon_catalog_16_fa5a5a", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_catalog_24_fa5a5a {
            get {
                object obj = ResourceManager.GetObject("icon_catalog_24_fa5a5a", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_collect_red {
            get {
                object obj = ResourceManager.GetObject("icon_collect_red", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_collected {
            get {
                object obj = ResourceManager.GetObject("icon_collected", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_current_project_16_000000 {
            get {
                object obj = ResourceManager.GetObject("icon_current_project_16_000000", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_current_project_16_fa5a5a {
            get {
                object obj = ResourceManager.GetObject("icon_current_project_16_fa5a5a", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_fold_16_2dafcd {
            get {
                object obj = ResourceManager.GetObject("icon_fold_16_2dafcd", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_fold_d7d7d7 {
            get {
                object obj = ResourceManager.GetObject("icon_fold_d7d7d7", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_folder {
            get {
                object obj = ResourceManager.GetObject("icon_folder", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_minifolder_closed {
            get {
                object obj = ResourceManager.GetObject("icon_minifolder_closed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_minifolder_open {
            get {
                object obj = ResourceManager.GetObject("icon_minifolder_open", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_name {
            get {
                object obj = ResourceManager.GetObject("icon_name", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_name_active {
            get {
                object obj = ResourceManager.GetObject("icon_name_active", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_newfile_16_000000 {
            get {
                object obj = ResourceManager.GetObject("icon_newfile_16_000000", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_newfile_16_fa5a5a {
            get {
                object obj = ResourceManager.GetObject("icon_newfile_16_fa5a5a", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_newfile_16_ffffff {
            get {
                object obj = ResourceManager.GetObject("icon_newfile_16_ffffff", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_nextpage_16_2DAFCD {
            get {
                object obj = ResourceManager.GetObject("icon_nextpage_16_2DAFCD", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_nextpage_16_8892A0 {
            get {
                object obj = ResourceManager.GetObject("icon_nextpage_16_8892A0", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_nextpage_16_CCCCCC {
            get {
                object obj = ResourceManager.GetObject("icon_nextpage_16_CCCCCC", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_nextpage_25_999999 {
            get {
                object obj = ResourceManager.GetObject("icon_nextpage_25_999999", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_parametric {
            get {
                object obj = ResourceManager.GetObject("icon_parametric", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_password {
            get {
                object obj = ResourceManager.GetObject("icon_password", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_password_active {
            get {
                object obj = ResourceManager.GetObject("icon_password_active", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_previouspage_16_2DAFCD {
            get {
                object obj = ResourceManager.GetObject("icon_previouspage_16_2DAFCD", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_previouspage_16_8892A0 {
            get {
                object obj = ResourceManager.GetObject("icon_previouspage_16_8892A0", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_previouspage_16_CCCCCC {
            get {
                object obj = ResourceManager.GetObject("icon_previouspage_16_CCCCCC", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_previouspage_25_999999 {
            get {
                object obj = ResourceManager.GetObject("icon_previouspage_25_999999", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_print {
            get {
                object obj = ResourceManager.GetObject("icon_print", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_project_16_000000 {
            get {
                object obj = ResourceManager.GetObject("icon_project_16_000000", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_project_16_fa5a5a {
            get {
                object obj = ResourceManager.GetObject("icon_project_16_fa5a5a", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_project_24_fa5a5a {
            get {
                object obj = ResourceManager.GetObject("icon_project_24_fa5a5a", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_recent_16_000000 {
            get {
                object obj = ResourceManager.GetObject("icon_recent_16_000000", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_recent_16_fa5a5a {
            get {
                object obj = ResourceManager.GetObject("icon_recent_16_fa5a5a", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_recent_24_2dafcd {
            get {
                object obj = ResourceManager.GetObject("icon_recent_24_2dafcd", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_ribbon01mini {
            get {
                object obj = ResourceManager.GetObject("icon_ribbon01mini", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_ribbon02mini {
            get {
                object obj = ResourceManager.GetObject("icon_ribbon02mini", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_ribbon03mini {
            get {
                object obj = ResourceManager.GetObject("icon_ribbon03mini", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_ribbon05mini {
            get {
                object obj = ResourceManager.GetObject("icon_ribbon05mini", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_ribbon4 {
            get {
                object obj = ResourceManager.GetObject("icon_ribbon4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_search {
            get {
                object obj = ResourceManager.GetObject("icon_search", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_search_32_00B1D1 {
            get {
                object obj = ResourceManager.GetObject("icon_search_32_00B1D1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_search_hover {
            get {
                object obj = ResourceManager.GetObject("icon_search_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_search_normal {
            get {
                object obj = ResourceManager.GetObject("icon_search_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_upload_16_cccccc {
            get {
                object obj = ResourceManager.GetObject("icon_upload_16_cccccc", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_upload_16_e5e7eb {
            get {
                object obj = ResourceManager.GetObject("icon_upload_16_e5e7eb", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_upload_16_fa5a5a {
            get {
                object obj = ResourceManager.GetObject("icon_upload_16_fa5a5a", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_uploading_ffffff {
            get {
                object obj = ResourceManager.GetObject("icon_uploading_ffffff", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] iconfont {
            get {
                object obj = ResourceManager.GetObject("iconfont", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static string IconFontCSS {
            get {
                return ResourceManager.GetString("IconFontCSS", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap label_parametric {
            get {
                object obj = ResourceManager.GetObject("label_parametric", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap label_parametric2 {
            get {
                object obj = ResourceManager.GetObject("label_parametric2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap label_seal {
            get {
                object obj = ResourceManager.GetObject("label_seal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap label_seal2 {
            get {
                object obj = ResourceManager.GetObject("label_seal2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap local_disk_folder {
            get {
                object obj = ResourceManager.GetObject("local_disk_folder", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap local_project_folder {
            get {
                object obj = ResourceManager.GetObject("local_project_folder", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap local_project_folder_open {
            get {
                object obj = ResourceManager.GetObject("local_project_folder_open", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap login_bg {
            get {
                object obj = ResourceManager.GetObject("login_bg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap logo {
            get {
                object obj = ResourceManager.GetObject("logo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap move_16_3b3b3b {
            get {
                object obj = ResourceManager.GetObject("move_16_3b3b3b", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap move_16_999999 {
            get {
                object obj = ResourceManager.GetObject("move_16_999999", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap move_16_cccccc {
            get {
                object obj = ResourceManager.GetObject("move_16_cccccc", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap move_16_fa5a5a {
            get {
                object obj = ResourceManager.GetObject("move_16_fa5a5a", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap move_16_ffffff {
            get {
                object obj = ResourceManager.GetObject("move_16_ffffff", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap no_content {
            get {
                object obj = ResourceManager.GetObject("no_content", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap no_image {
            get {
                object obj = ResourceManager.GetObject("no_image", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap no_network {
            get {
                object obj = ResourceManager.GetObject("no_network", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap no_properties {
            get {
                object obj = ResourceManager.GetObject("no_properties", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap no_thumbnail {
            get {
                object obj = ResourceManager.GetObject("no_thumbnail", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ok_12_1afa29 {
            get {
                object obj = ResourceManager.GetObject("ok_12_1afa29", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap pic_empty {
            get {
                object obj = ResourceManager.GetObject("pic_empty", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap pic_folder_revit {
            get {
                object obj = ResourceManager.GetObject("pic_folder_revit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap pic_localpath_01 {
            get {
                object obj = ResourceManager.GetObject("pic_localpath_01", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap pic_localpath_02 {
            get {
                object obj = ResourceManager.GetObject("pic_localpath_02", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap pic_localpath_03 {
            get {
                object obj = ResourceManager.GetObject("pic_localpath_03", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap pic_login {
            get {
                object obj = ResourceManager.GetObject("pic_login", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap pic_login_bg {
            get {
                object obj = ResourceManager.GetObject("pic_login_bg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap pic_login_left {
            get {
                object obj = ResourceManager.GetObject("pic_login_left", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap pic_login2 {
            get {
                object obj = ResourceManager.GetObject("pic_login2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap pic_logo {
            get {
                object obj = ResourceManager.GetObject("pic_logo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap pic_rfa {
            get {
                object obj = ResourceManager.GetObject("pic_rfa", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap pic_search_0 {
            get {
                object obj = ResourceManager.GetObject("pic_search_0", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap pic_star {
            get {
                object obj = ResourceManager.GetObject("pic_star", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap project_current_normal {
            get {
                object obj = ResourceManager.GetObject("project_current_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap project_normal {
            get {
                object obj = ResourceManager.GetObject("project_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap refresh_10_ffffff {
            get {
                object obj = ResourceManager.GetObject("refresh_10_ffffff", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap refresh_16_00b1d1 {
            get {
                object obj = ResourceManager.GetObject("refresh_16_00b1d1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap refresh_16_3b3b3b {
            get {
                object obj = ResourceManager.GetObject("refresh_16_3b3b3b", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap refresh_16_999999 {
            get {
                object obj = ResourceManager.GetObject("refresh_16_999999", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap refresh_16_cccccc {
            get {
                object obj = ResourceManager.GetObject("refresh_16_cccccc", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap return_21_14_cccccc {
            get {
                object obj = ResourceManager.GetObject("return_21_14_cccccc", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap wait_16_999999 {
            get {
                object obj = ResourceManager.GetObject("wait_16_999999", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap wrong_12_8d8d8d {
            get {
                object obj = ResourceManager.GetObject("wrong_12_8d8d8d", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_circled_plus_hollow {
            get {
                object obj = ResourceManager.GetObject("icon_circled_plus_hollow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_circled_plus_solid {
            get {
                object obj = ResourceManager.GetObject("icon_circled_plus_solid", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_component_16x16 {
            get {
                object obj = ResourceManager.GetObject("icon_component_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_model_16x16 {
            get {
                object obj = ResourceManager.GetObject("icon_model_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icon_template_16x16 {
            get {
                object obj = ResourceManager.GetObject("icon_template_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap open_path_16_39e9db {
            get {
                object obj = ResourceManager.GetObject("open_path_16_39e9db", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap open_path_16_8892a0 {
            get {
                object obj = ResourceManager.GetObject("open_path_16_8892a0", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
