/*
 * Fills the caller's five text slots for the wizard step in currentStep2, with one branch each for
 * steps 0 to 5; each branch writes its texts and then leaves.
 */
using System;
using System.Windows.Forms;
using Ui.Resources;

namespace QuadeRio
{
    public partial class Wizard : Form
    {
        /// <summary>
        /// All five are passed by ref, so any slot a branch does not write keeps the caller's
        /// value; for a step outside 0 to 5, nothing changes.
        /// </summary>
        private void LoadStepTexts(ref String title,ref String subtitle,ref String description,ref String hint,ref String note)
        {
            if(currentStep2 == 0){
title = ResourceKeys.GetString(22867);subtitle = ResourceKeys.GetString(22902);description = ResourceKeys.GetString(22923);hint = ResourceKeys.GetString(22946);note = ResourceKeys.GetString(22965);return;
}if(currentStep2 == 1){
// From step 1 on, note is never assigned, so it keeps whatever the caller passed in.
title = ResourceKeys.GetString(22996);subtitle = ResourceKeys.GetString(23033);description = ResourceKeys.GetString(23070);hint = ResourceKeys.GetString(23097);
return;
}if(currentStep2 == 2){
title = ResourceKeys.GetString(23118);subtitle = ResourceKeys.GetString(23153);description = ResourceKeys.GetString(23176);hint = ResourceKeys.GetString(23199);return;
}if(currentStep2 == 3){
title = ResourceKeys.GetString(23216);subtitle = ResourceKeys.GetString(23257);description = ResourceKeys.GetString(23294);hint = ResourceKeys.GetString(23329);return;
}if(currentStep2 == 4){
title = ResourceKeys.GetString(23346);subtitle = ResourceKeys.GetString(23369);description = ResourceKeys.GetString(23382);hint = ResourceKeys.GetString(23395);
return;
}if(currentStep2 == 5){
title = ResourceKeys.GetString(23408);subtitle = ResourceKeys.GetString(23445);description = ResourceKeys.GetString(23460);hint = ResourceKeys.GetString(23473);}}
    }
}
