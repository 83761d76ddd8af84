using System;
using System.Text;
using System.IO;
using System.Xml.Serialization;

namespace EVROLIN.HG.Comun
{
	/// <summary>
	/// Clase que define los metodos para trabvajar
	/// el XML
	/// </summary>
	public class Xml
	{
		/// <summary>
		/// Convierte un clase a su representacion en XML
		/// </summary>
		/// <param name="Dato"></param>
		/// <returns></returns>
		public static string Serializar(object Dato)
		{
			StringBuilder sb = new StringBuilder();
			
			// Null Dato throws on GetType.
			XmlSerializer Serializador = new XmlSerializer(Dato.GetType());
			StringWriter Escritor = new StringWriter(sb);
			// StringWriter reports UTF-16, so the XML declaration states utf-16.
			Serializador.Serialize(Escritor, Dato);
			return sb.ToString();
		}
		/// <summary>
		/// Convierte del XML a Clase recibido osea,
		/// crea la clase deseada
		/// </summary>
		/// <param name="DatoXML"></param>
		/// <returns></returns>
		public static object Deserializar(Type objectType,string DatoXML)
		{
			object Dato = null;

			// The caller casts the result to objectType.
			XmlSerializer Serializador = new XmlSerializer(objectType);
			Dato = Serializador.Deserialize(new System.IO.StringReader(DatoXML));

			return Dato;
		}
	}
}
