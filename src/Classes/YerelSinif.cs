using System.Collections;

namespace LordeVel.Classes
{
    /// <summary>
    /// What the program keeps for its whole run: the connection list (server, database, user id,
    /// in the order DataBaseConnection reads them) and the automation firm from Parametreler.
    /// </summary>
    internal static class YerelSinif
    {
        public static ArrayList list;
        public static int AutomationFirm;
    }
}
