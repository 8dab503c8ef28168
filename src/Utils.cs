/*
 * Looks up localised text by id for the current UI culture from the app's resource strings.
 */
using System.Globalization;
using System.Resources;

namespace PractiseMusicAnd
{
    class Utils
    {
        public static string GetString(string id)
        {
            CultureInfo ci = CultureInfo.CurrentUICulture;
            string localisedString;

            ResourceManager rm = new ResourceManager(typeof(PractiseMusicAnd.Resources.AppResources));
            try
            {
                // A missing id or a failed lookup returns the id prefixed with '*', so
                // untranslated text shows up marked instead of blank or throwing.
                localisedString = rm.GetString(id, ci);
                if (localisedString == null)
                    localisedString = "*" + id;
            }
            catch (System.Exception)
            {
                localisedString = "*" + id;
            }
            return localisedString;
        }
    }
}
