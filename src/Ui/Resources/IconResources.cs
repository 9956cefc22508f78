/*
 * Exposes a fixed set of embedded images as static Bitmap properties, each a thin wrapper over one
 * shared ResourceManager. The manager is built the first time ResourceManager is read, using a
 * base name returned by ResourceKeys.GetString(1) and this class's assembly, and every later
 * lookup reuses it. Each image property asks that manager for one object under a key from
 * ResourceKeys.GetString with a fixed index, passes the shared Culture value, and casts the result
 * to Bitmap. Culture can be changed at any time and applies to every lookup made after the change.
 * Nothing has to be called before the properties are read.
 */
namespace Ui.Resources {
    /// <summary>
    /// The DebuggerNonUserCode attribute below makes a debugger running with Just My Code step over
    /// these getters, so breaking inside them needs that option turned off.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class IconResources {
        
        /// <summary>
        /// Holds the shared manager. It stays null until ResourceManager is first read and is
        /// assigned only inside that getter, so once it is set every image property reads through
        /// this same instance.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Culture passed to every GetObject call below. It starts as null, and a null culture
        /// makes ResourceManager use the current thread's CurrentUICulture, so images follow the UI
        /// language unless a caller sets a culture here.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// Both fields are static, so an instance built with this constructor carries no state of
        /// its own; every member is reached through the class itself.
        /// </summary>
        internal IconResources() {
        }
        
        /// <summary>
        /// EditorBrowsable Advanced hides this member from code completion under default editor
        /// settings; it can still be called normally.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Reference comparison with null is the lazy-initialisation test: the manager is
                // created on the first read and reused afterwards. There is no lock, so two
                // threads reading for the first time together can each build a manager, and the
                // later assignment replaces the earlier one. Both use the same base name and the
                // same assembly.
                if ((object.ReferenceEquals(resourceMan, null))) {
                    // The base name is not checked when the manager is constructed. If it matches
                    // no embedded resource set, the failure surfaces on the first GetObject call,
                    // which throws MissingManifestResourceException when neither the requested
                    // culture nor its fallbacks yield a resource set.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(ResourceKeys.GetString(1), typeof(IconResources).Assembly);
                    // The field is set only after the constructor has returned, so later readers
                    // skip creation and get this same instance.
                    resourceMan = temp;
                }
                // Callers share this one manager, so the resource sets it loads per culture are
                // kept by it and reused across all the image properties below.
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                // Returns the last value assigned, which is null until a caller sets one.
                return resourceCulture;
            }
            set {
                // The value is stored without any check, and the next image lookup uses it.
                // Assigning null restores the fallback to CurrentUICulture. Because the field is
                // static, a change made by one caller affects every later lookup anywhere in the
                // application.
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// This property and every one below it use the same pattern: the property name and the
        /// resource key are independent. Renaming a property changes nothing at run time. Changing
        /// the index passed to ResourceKeys.GetString changes which entry is read.
        /// </summary>
        internal static global::System.Drawing.Bitmap access {
            get {
                // GetObject returns null when no entry with this key exists in the culture chain,
                // provided a resource set was found at all. An index that yields an unknown key
                // therefore gives a null Bitmap rather than an exception.
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(72), resourceCulture);
                // A direct cast is used rather than "as". A null result passes through as null,
                // but an entry stored as any type other than Bitmap throws InvalidCastException
                // here.
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The getter repeats the lookup on every read and stores nothing in a field. Two reads of
        /// activate each go through ResourceManager.GetObject with the key from index 85.
        /// </summary>
        internal static global::System.Drawing.Bitmap activate {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(85), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// AddIcon uses index 102, and AddIcon42 below uses 109. They read separate entries even
        /// though their names share a prefix, so which image a caller gets depends only on which
        /// property it reads.
        /// </summary>
        internal static global::System.Drawing.Bitmap AddIcon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(102), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap AddIcon42 {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(109), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// If this is the first image read in the process, it also triggers creation of the shared
        /// manager through the ResourceManager getter, before the key from index 122 is looked up.
        /// </summary>
        internal static global::System.Drawing.Bitmap arrow_down {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(122), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap arrow_up {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(143), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// AttachmentIcon1 and attachment_icon below are distinct identifiers with separate keys,
        /// from indices 160 and 185, so they are separate lookups despite the similar names.
        /// </summary>
        internal static global::System.Drawing.Bitmap AttachmentIcon1 {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(160), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap attachment_icon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(185), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Culture is read from the static field at the moment of the call. Reading BuyIcon before
        /// and after a change to Culture can therefore return images from different cultures.
        /// </summary>
        internal static global::System.Drawing.Bitmap BuyIcon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(216), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap buy_now {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(223), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// This property and the next five calendar-like properties each pass a different index,
        /// from 238 through 341. Each is its own lookup, and changing one index affects only the
        /// property that uses it.
        /// </summary>
        internal static global::System.Drawing.Bitmap calendar {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(238), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap CalendarIcon1 {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(255), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap calendar_hover {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(276), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap calendar1 {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(305), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap calender {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(324), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap calender2 {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(341), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Worked trace for CartIcon: ResourceKeys.GetString(360) supplies the key, GetObject
        /// searches the culture in Culture (or CurrentUICulture when that is null), and the object
        /// found is cast to Bitmap.
        /// </summary>
        internal static global::System.Drawing.Bitmap CartIcon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(360), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap check {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(369), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// close reads the key from index 380. A missing entry gives null here, so code that uses
        /// the result directly must handle null.
        /// </summary>
        internal static global::System.Drawing.Bitmap close {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(380), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap contacts {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(391), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap contacts_hover {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(408), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// day_view and Day_View1 below differ only by case and suffix and read indices 437 and
        /// 454, so they are separate entries.
        /// </summary>
        internal static global::System.Drawing.Bitmap day_view {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(437), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap Day_View1 {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(454), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap desktop {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(473), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap desktop_black {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(488), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The property name is used exactly as declared. Callers must match that spelling, because
        /// the name is fixed in code, while the lookup itself depends only on index 515.
        /// </summary>
        internal static global::System.Drawing.Bitmap DfaultProfileImage {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(515), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap Directory {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(552), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap DownIcon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(571), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Drive and Drive_W below read indices 580 and 591, and neither depends on the other. The
        /// getters have no shared state apart from the manager and Culture.
        /// </summary>
        internal static global::System.Drawing.Bitmap Drive {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(580), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap Drive_W {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(591), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap email {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(606), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// email_loading uses the same direct-cast lookup as every other property. A null result
        /// from GetObject does not throw and is simply returned.
        /// </summary>
        internal static global::System.Drawing.Bitmap email_loading {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(617), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap EmlIcon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(644), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap eml_icon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(651), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// excel reads index 668. As with every property here, an entry of a non-Bitmap type under
        /// that key surfaces as InvalidCastException at the cast, not when the manager is created.
        /// </summary>
        internal static global::System.Drawing.Bitmap excel {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(668), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap ExitIcon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(679), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap export {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(688), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap FileIcon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(701), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Folder, FolderIcon1, folder_search, folder_search_1, folder1 and folders read indices
        /// 710 through 813. Each key is fetched on its own, so one missing entry does not affect
        /// the others.
        /// </summary>
        internal static global::System.Drawing.Bitmap Folder {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(710), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap FolderIcon1 {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(723), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap folder_search {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(740), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap folder_search_1 {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(767), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap folder1 {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(798), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap folders {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(813), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// HtmlIcon and HtmlIcon1 below use indices 828 and 837 and go through the same manager and
        /// culture.
        /// </summary>
        internal static global::System.Drawing.Bitmap HtmlIcon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(828), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap HtmlIcon1 {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(837), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap image {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(848), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap index {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(859), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap journals {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(870), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap journals_hover {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(887), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// loading reads index 916. Like the others, it performs a fresh GetObject call on each
        /// access rather than returning a value held by this class.
        /// </summary>
        internal static global::System.Drawing.Bitmap loading {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(916), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap LogoIcon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(931), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap logo1 {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(940), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// MailIcon (index 951) and mail_hover (index 960) below are looked up independently, so a
        /// change to one key leaves the other unchanged.
        /// </summary>
        internal static global::System.Drawing.Bitmap MailIcon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(951), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap mail_hover {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(960), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap mails {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(981), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// With Culture left null and a UI culture whose satellite resources lack this entry, the
        /// manager falls back through parent cultures to the neutral resources in this assembly
        /// before returning null.
        /// </summary>
        internal static global::System.Drawing.Bitmap mails_blue {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(992), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap MhtIcon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1013), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap MhtmlIcon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1020), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// month_view and Month_View1 below read indices 1031 and 1052, matching the separate
        /// day_view and Day_View1 lookups above.
        /// </summary>
        internal static global::System.Drawing.Bitmap month_view {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1031), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap Month_View1 {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1052), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap Mp3Icon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1075), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// MsgIcon and msg_icon below read indices 1082 and 1089, so they are two distinct lookups.
        /// </summary>
        internal static global::System.Drawing.Bitmap MsgIcon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1082), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap msg_icon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1089), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap notes {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1106), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap notes_hover {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1117), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// OstToPstIcon uses index 1140 and ost_to_pst_blue below uses 1161. The two names map to
        /// different keys, so swapping one for the other in a caller changes the image shown.
        /// </summary>
        internal static global::System.Drawing.Bitmap OstToPstIcon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1140), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap ost_to_pst_blue {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1161), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap outlook {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1192), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// PdfIcon and pdf_icon below read indices 1207 and 1214. They follow the same null and
        /// cast rules as every other image property.
        /// </summary>
        internal static global::System.Drawing.Bitmap PdfIcon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1207), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap pdf_icon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1214), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap Plus {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1231), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap PlusIcon1 {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1240), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap powerpoint {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1253), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap preview {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1274), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Profile, ProfileIcon1, Profile_blue and Profile_small read indices 1289 through 1348,
        /// each through its own GetObject call.
        /// </summary>
        internal static global::System.Drawing.Bitmap Profile {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1289), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap ProfileIcon1 {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1304), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap Profile_blue {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1323), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap Profile_small {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1348), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Read (index 1375) and Read_Attachment (index 1384) below, like Unread and
        /// Unread_Attachment further down, are four independent lookups. None of them falls back to
        /// another if its entry is absent.
        /// </summary>
        internal static global::System.Drawing.Bitmap Read {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1375), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap Read_Attachment {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1384), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Remove reads index 1415 and RemoveIcon1 below reads 1428, with no link between the two
        /// beyond the shared manager.
        /// </summary>
        internal static global::System.Drawing.Bitmap Remove {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1415), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap RemoveIcon1 {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1428), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap RtfIcon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1445), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap Save {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1452), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap ScanIcon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1461), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// search, search_small, search_small_1 and search1 read indices 1470 through 1537. The
        /// suffixes in the names have no effect on lookup; only the index does.
        /// </summary>
        internal static global::System.Drawing.Bitmap search {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1470), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap search_small {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1483), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap search_small_1 {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1508), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap search1 {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1537), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap System_desktop_icon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1552), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// taks2 is used as it stands. It reads index 1591, which differs from the index used by
        /// task2 below (1632), so the two properties return different entries.
        /// </summary>
        internal static global::System.Drawing.Bitmap taks2 {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1591), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap TaskIcon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1602), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap task_hover {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1611), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap task2 {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1632), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap TextIcon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1643), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The name is an ordinary identifier here. The lookup depends only on index 1652 and the
        /// current Culture.
        /// </summary>
        internal static global::System.Drawing.Bitmap thumb_14339683180Desktop {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1652), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap TxtIcon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1701), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap uncheck {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1708), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Unread reads index 1723 under the culture in Culture at the time of the call.
        /// </summary>
        internal static global::System.Drawing.Bitmap Unread {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1723), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap Unread_Attachment {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1736), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// UpIcon reads index 1771. It is separate from arrow_up above, which uses 143, so the two
        /// may return different images.
        /// </summary>
        internal static global::System.Drawing.Bitmap UpIcon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1771), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap VcfIcon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1776), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap videos {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1783), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap WordIcon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1796), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap XmlIcon {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1805), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// zip_file is the last property. It reads index 1812 and, like the rest, returns null for
        /// a missing entry and throws InvalidCastException for a non-Bitmap one.
        /// </summary>
        internal static global::System.Drawing.Bitmap zip_file {
            get {
                object obj = ResourceManager.GetObject(ResourceKeys.GetString(1812), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
}
