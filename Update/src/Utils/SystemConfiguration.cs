/*
 * Reads an appSettings value from the running executable's config file, keyed by key.ToString(); a
 * missing key and an empty value both give an empty string.
 */
namespace Update.Utils
{
    using System.Configuration;

     class SystemConfiguration
    {
       public static string getConfig( Config key)
       {
           Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
           var config=configuration.AppSettings.Settings[key.ToString()];
           if (config != null)
           {
               string value = config.Value;
               if (string.IsNullOrEmpty(value))
               {
                   return "";
               }
               return value;
           }
           return "";
       }
    }
}
