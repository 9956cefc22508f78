/*
 * Maps a stored part name to a file name and a type key, using one of six tables picked by the
 * wizard field currentStep2. Each table pairs nine source-specific type keys with nine file
 * endings that all tables share. GetMimeType runs two passes over the name. The first pass swaps a
 * name ending in a type key for the matching ending. The second pass reads the ending back and
 * returns that table's key. The method reads currentStep2 and changes nothing but the caller's
 * variable.
 */
using System;
using System.Text;
using System.Windows.Forms;

using Ui.Resources;


namespace QuadeRio
{
    public partial class Wizard : Form
    {
        #region Get Mime Type
        /// <summary>
        /// The result comes back two ways: the ref argument may be overwritten, and the return
        /// value is the type key. When a first-pass test matches, vPath becomes the ending string
        /// on its own, so any directory or base name it held is dropped. A null vPath throws
        /// NullReferenceException at the first EndsWith. EndsWith(string) with no comparison
        /// argument uses current-culture rules. ToLower also follows the current culture.
        /// </summary>
        private string GetMimeType(ref string vPath)
        {
            // Stays empty when no test matches or when currentStep2 is outside 0 to 5. Callers
            // then get an empty key, and vPath is left unchanged in the out-of-range case.
            string sMimeType = string.Empty;
            // Within each table, the first-pass test string and the returned key are the same
            // resource for every ending. For example, in this branch a name ending in key 22867
            // becomes ending 23484, and the second pass maps 23484 back to 22867. Adding a type
            // means adding one line to both passes of a branch, with the pair mirrored.
            if (currentStep2 == 0)
            {
                // This first pass is case-sensitive and needs an exact suffix. In each else-if
                // chain the first match wins. If one key ever ended with another, the earlier line
                // would take it. A name that matches none of these keeps its own value and goes on
                // to the second pass.
                if (vPath.EndsWith(ResourceKeys.GetString(22867))) vPath = ResourceKeys.GetString(23484);
                else if (vPath.EndsWith(ResourceKeys.GetString(22902))) vPath = ResourceKeys.GetString(23511);
                else if (vPath.EndsWith(ResourceKeys.GetString(22923))) vPath = ResourceKeys.GetString(23522);
                else if (vPath.EndsWith(ResourceKeys.GetString(22946))) vPath = ResourceKeys.GetString(23535);
                else if (vPath.EndsWith(ResourceKeys.GetString(22965))) vPath = ResourceKeys.GetString(23548);
                else if (vPath.EndsWith(ResourceKeys.GetString(23569))) vPath = ResourceKeys.GetString(391);
                else if (vPath.EndsWith(ResourceKeys.GetString(23600))) vPath = ResourceKeys.GetString(238);
                else if (vPath.EndsWith(ResourceKeys.GetString(23613))) vPath = ResourceKeys.GetString(4527);
                else if (vPath.EndsWith(ResourceKeys.GetString(23624))) vPath = ResourceKeys.GetString(1106);

                // The second pass lowercases the name before each test. So a name that already
                // ended in a shared ending, in any letter case, still gets a key without being
                // rewritten. The fifth test also accepts resource 23641 as a second ending for key
                // 22965. No first-pass line produces 23641, so only names that already carry it
                // reach that case.
                if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23484))) sMimeType = ResourceKeys.GetString(22867);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23511))) sMimeType = ResourceKeys.GetString(22902);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23522))) sMimeType = ResourceKeys.GetString(22923);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23535))) sMimeType = ResourceKeys.GetString(22946);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23548)) || vPath.ToLower().EndsWith(ResourceKeys.GetString(23641))) sMimeType = ResourceKeys.GetString(22965);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(391))) sMimeType = ResourceKeys.GetString(23569);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(238))) sMimeType = ResourceKeys.GetString(23600);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(4527))) sMimeType = ResourceKeys.GetString(23613);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(1106))) sMimeType = ResourceKeys.GetString(23624);
            }

            else if (currentStep2 == 1)
            {
                // Step 1 uses the same nine endings in the same order, with its own keys 22996
                // through 23734. None of its keys are shared with another step.
                if (vPath.EndsWith(ResourceKeys.GetString(22996))) vPath = ResourceKeys.GetString(23484);
                else if (vPath.EndsWith(ResourceKeys.GetString(23033))) vPath = ResourceKeys.GetString(23511);
                else if (vPath.EndsWith(ResourceKeys.GetString(23070))) vPath = ResourceKeys.GetString(23522);
                else if (vPath.EndsWith(ResourceKeys.GetString(23097))) vPath = ResourceKeys.GetString(23535);
                else if (vPath.EndsWith(ResourceKeys.GetString(23650))) vPath = ResourceKeys.GetString(23548);
                else if (vPath.EndsWith(ResourceKeys.GetString(23683))) vPath = ResourceKeys.GetString(391);
                else if (vPath.EndsWith(ResourceKeys.GetString(23700))) vPath = ResourceKeys.GetString(238);
                else if (vPath.EndsWith(ResourceKeys.GetString(23721))) vPath = ResourceKeys.GetString(4527);
                else if (vPath.EndsWith(ResourceKeys.GetString(23734))) vPath = ResourceKeys.GetString(1106);

                // This branch mirrors the step 1 first pass line for line. The key returned for
                // each ending is the one whose suffix the first pass replaced with that ending.
                if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23484))) sMimeType = ResourceKeys.GetString(22996);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23511))) sMimeType = ResourceKeys.GetString(23033);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23522))) sMimeType = ResourceKeys.GetString(23070);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23535))) sMimeType = ResourceKeys.GetString(23097);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23548)) || vPath.ToLower().EndsWith(ResourceKeys.GetString(23641))) sMimeType = ResourceKeys.GetString(23650);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(391))) sMimeType = ResourceKeys.GetString(23683);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(238))) sMimeType = ResourceKeys.GetString(23700);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(4527))) sMimeType = ResourceKeys.GetString(23721);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(1106))) sMimeType = ResourceKeys.GetString(23734);
            }

            else if (currentStep2 == 2)
            {
                // Step 2 pairs ending 238 with key 23836. Steps 4 and 5 also use that key, so a
                // name ending in 23836 resolves the same way in all three steps.
                if (vPath.EndsWith(ResourceKeys.GetString(23745))) vPath = ResourceKeys.GetString(23484);
                else if (vPath.EndsWith(ResourceKeys.GetString(23153))) vPath = ResourceKeys.GetString(23511);
                else if (vPath.EndsWith(ResourceKeys.GetString(23176))) vPath = ResourceKeys.GetString(23522);
                else if (vPath.EndsWith(ResourceKeys.GetString(23199))) vPath = ResourceKeys.GetString(23535);
                else if (vPath.EndsWith(ResourceKeys.GetString(23782))) vPath = ResourceKeys.GetString(23548);
                else if (vPath.EndsWith(ResourceKeys.GetString(23819))) vPath = ResourceKeys.GetString(391);
                else if (vPath.EndsWith(ResourceKeys.GetString(23836))) vPath = ResourceKeys.GetString(238);
                else if (vPath.EndsWith(ResourceKeys.GetString(23853))) vPath = ResourceKeys.GetString(4527);
                else if (vPath.EndsWith(ResourceKeys.GetString(23870))) vPath = ResourceKeys.GetString(1106);

                // As in the other branches, ending 23641 shares the fifth line with 23548. It
                // yields this step's key 23782.
                if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23484))) sMimeType = ResourceKeys.GetString(23745);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23511))) sMimeType = ResourceKeys.GetString(23153);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23522))) sMimeType = ResourceKeys.GetString(23176);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23535))) sMimeType = ResourceKeys.GetString(23199);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23548)) || vPath.ToLower().EndsWith(ResourceKeys.GetString(23641))) sMimeType = ResourceKeys.GetString(23782);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(391))) sMimeType = ResourceKeys.GetString(23819);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(238))) sMimeType = ResourceKeys.GetString(23836);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(4527))) sMimeType = ResourceKeys.GetString(23853);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(1106))) sMimeType = ResourceKeys.GetString(23870);
            }

            else if (currentStep2 == 3)
            {
                // Step 3's keys, 23216 through 23975, are used by no other branch. Changing one
                // here affects only this source step.
                if (vPath.EndsWith(ResourceKeys.GetString(23216))) vPath = ResourceKeys.GetString(23484);
                else if (vPath.EndsWith(ResourceKeys.GetString(23257))) vPath = ResourceKeys.GetString(23511);
                else if (vPath.EndsWith(ResourceKeys.GetString(23294))) vPath = ResourceKeys.GetString(23522);
                else if (vPath.EndsWith(ResourceKeys.GetString(23329))) vPath = ResourceKeys.GetString(23535);
                else if (vPath.EndsWith(ResourceKeys.GetString(23885))) vPath = ResourceKeys.GetString(23548);
                else if (vPath.EndsWith(ResourceKeys.GetString(23922))) vPath = ResourceKeys.GetString(391);
                else if (vPath.EndsWith(ResourceKeys.GetString(23941))) vPath = ResourceKeys.GetString(238);
                else if (vPath.EndsWith(ResourceKeys.GetString(23962))) vPath = ResourceKeys.GetString(4527);
                else if (vPath.EndsWith(ResourceKeys.GetString(23975))) vPath = ResourceKeys.GetString(1106);

                // Mirrors the step 3 first pass. Keys 23216 and 23885, for example, come back for
                // endings 23484 and 23548, or 23641, respectively.
                if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23484))) sMimeType = ResourceKeys.GetString(23216);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23511))) sMimeType = ResourceKeys.GetString(23257);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23522))) sMimeType = ResourceKeys.GetString(23294);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23535))) sMimeType = ResourceKeys.GetString(23329);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23548)) || vPath.ToLower().EndsWith(ResourceKeys.GetString(23641))) sMimeType = ResourceKeys.GetString(23885);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(391))) sMimeType = ResourceKeys.GetString(23922);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(238))) sMimeType = ResourceKeys.GetString(23941);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(4527))) sMimeType = ResourceKeys.GetString(23962);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(1106))) sMimeType = ResourceKeys.GetString(23975);
            }

            else if (currentStep2 == 4)
            {
                // Step 4 shares key 24001, for ending 391, with step 5. It shares key 23836, for
                // ending 238, with steps 2 and 5. Editing either resource changes those steps as
                // well.
                if (vPath.EndsWith(ResourceKeys.GetString(23346))) vPath = ResourceKeys.GetString(23484);
                else if (vPath.EndsWith(ResourceKeys.GetString(23369))) vPath = ResourceKeys.GetString(23511);
                else if (vPath.EndsWith(ResourceKeys.GetString(23382))) vPath = ResourceKeys.GetString(23522);
                else if (vPath.EndsWith(ResourceKeys.GetString(23395))) vPath = ResourceKeys.GetString(23535);
                else if (vPath.EndsWith(ResourceKeys.GetString(23986))) vPath = ResourceKeys.GetString(23548);
                else if (vPath.EndsWith(ResourceKeys.GetString(24001))) vPath = ResourceKeys.GetString(391);
                else if (vPath.EndsWith(ResourceKeys.GetString(23836))) vPath = ResourceKeys.GetString(238);
                else if (vPath.EndsWith(ResourceKeys.GetString(24020))) vPath = ResourceKeys.GetString(4527);
                else if (vPath.EndsWith(ResourceKeys.GetString(24039))) vPath = ResourceKeys.GetString(1106);

                // Returns key 23836 for ending 238 and 24001 for ending 391. These are the same
                // strings the first pass matched, so the pairing still holds with the shared keys.
                if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23484))) sMimeType = ResourceKeys.GetString(23346);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23511))) sMimeType = ResourceKeys.GetString(23369);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23522))) sMimeType = ResourceKeys.GetString(23382);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23535))) sMimeType = ResourceKeys.GetString(23395);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23548)) || vPath.ToLower().EndsWith(ResourceKeys.GetString(23641))) sMimeType = ResourceKeys.GetString(23986);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(391))) sMimeType = ResourceKeys.GetString(24001);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(238))) sMimeType = ResourceKeys.GetString(23836);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(4527))) sMimeType = ResourceKeys.GetString(24020);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(1106))) sMimeType = ResourceKeys.GetString(24039);
            }

            else if (currentStep2 == 5)
            {
                // Step 5 repeats the shared keys 24001 and 23836 from step 4. It has its own keys
                // for the other seven endings, including 24064 for the fifth ending.
                if (vPath.EndsWith(ResourceKeys.GetString(23408))) vPath = ResourceKeys.GetString(23484);
                else if (vPath.EndsWith(ResourceKeys.GetString(23445))) vPath = ResourceKeys.GetString(23511);
                else if (vPath.EndsWith(ResourceKeys.GetString(23460))) vPath = ResourceKeys.GetString(23522);
                else if (vPath.EndsWith(ResourceKeys.GetString(23473))) vPath = ResourceKeys.GetString(23535);
                else if (vPath.EndsWith(ResourceKeys.GetString(24064))) vPath = ResourceKeys.GetString(23548);
                else if (vPath.EndsWith(ResourceKeys.GetString(24001))) vPath = ResourceKeys.GetString(391);
                else if (vPath.EndsWith(ResourceKeys.GetString(23836))) vPath = ResourceKeys.GetString(238);
                else if (vPath.EndsWith(ResourceKeys.GetString(24097))) vPath = ResourceKeys.GetString(4527);
                else if (vPath.EndsWith(ResourceKeys.GetString(24114))) vPath = ResourceKeys.GetString(1106);

                // Last table. When currentStep2 is any other value, no branch runs and the empty
                // key from the start is returned.
                if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23484))) sMimeType = ResourceKeys.GetString(23408);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23511))) sMimeType = ResourceKeys.GetString(23445);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23522))) sMimeType = ResourceKeys.GetString(23460);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23535))) sMimeType = ResourceKeys.GetString(23473);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(23548)) || vPath.ToLower().EndsWith(ResourceKeys.GetString(23641))) sMimeType = ResourceKeys.GetString(24064);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(391))) sMimeType = ResourceKeys.GetString(24001);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(238))) sMimeType = ResourceKeys.GetString(23836);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(4527))) sMimeType = ResourceKeys.GetString(24097);
                else if (vPath.ToLower().EndsWith(ResourceKeys.GetString(1106))) sMimeType = ResourceKeys.GetString(24114);
            }

            // An empty return means the name matched no ending in the chosen table. In that case
            // vPath may still have been rewritten by the first pass only if the rewritten value
            // then failed the lowercase test.
            return sMimeType;
        }
        #endregion
    }
}
