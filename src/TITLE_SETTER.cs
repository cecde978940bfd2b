using System;

namespace MODManager_v3
{
    public class TITLE_SETTER
    {
        public L10N.LOCAL_L10N LOCAL_L10N { get; set; }
        public TITLE_SETTER(L10N.LOCAL_L10N LOCAL_L10N_)
        {
            LOCAL_L10N = LOCAL_L10N_;
        }

        public string Get_TITLE(string title_)
        {
            // Titles starting with '%' name a resource without the '%'; a missing resource gives
            // back the title. A null title throws here, outside the try.
            if (title_.StartsWith("%"))
            {
                try
                {
                    return MODManager_v3.Properties.Resources.ResourceManager.GetString(title_.Remove(0, 1)) ?? title_;
                }
                catch (Exception eroror)
                {
                    SHARED_FUNCTIONS.TraceMessage(eroror.Message, "Get_TITLE");
                    return title_;
                }

            }

            else if (LOCAL_L10N != null) return LOCAL_L10N.Get_LocalL10n(title_);
            return title_;
        }
    }
}
