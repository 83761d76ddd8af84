/*
 * Reads and writes settings kept as add elements with key and value attributes under a section
 * path in an XML file, reloading it into one shared static document on every call.
 */
using System.Xml;

namespace EVROLIN.HG.Proceso
{
    public class ConfigAp
    {
        static XmlDocument xmldConfig = new XmlDocument();
        static string sArchivoConfiguracion = "";

        public static string Leer(string Seccion, string Clave, string ValorDefecto)
        {
            xmldConfig.Load(sArchivoConfiguracion);

            // For section appSettings and key Url this queries appSettings/add[@key="Url"].
            XmlNode xnParametro = xmldConfig.SelectSingleNode(Seccion + "/add[@key=\"" + Clave + "\"]");

            if (xnParametro != null)
            {
                return (xnParametro.Attributes["value"].InnerText);
            }
            else
            {
                return (ValorDefecto);
            }
        }

        public static void Escribir(string Seccion, string Clave, string Valor)
        {
            xmldConfig.Load(sArchivoConfiguracion);

            XmlNode xnParametro = xmldConfig.SelectSingleNode(Seccion + "/add[@key=\"" + Clave + "\"]");
            // A missing key adds nothing, yet the file is still saved.
            if (xnParametro != null) xnParametro.Attributes["value"].InnerText = Valor;
            xmldConfig.Save(sArchivoConfiguracion);
        }
    }
}
