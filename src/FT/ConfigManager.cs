/*
 * Reads two appSettings entries from the application config by key name; a missing entry returns
 * null.
 */
using System.Configuration;

namespace FT
{
    public static class ConfigManager
    {
        public static string WAVE_API_KEY
        {
            get { return ConfigurationManager.AppSettings["WAVE_API_KEY"]; }
        }

        public static string ALLOWED_DB_SERVERS
        {
            get { return ConfigurationManager.AppSettings["ALLOWED_DB_SERVERS"]; }
        }
    }
}
