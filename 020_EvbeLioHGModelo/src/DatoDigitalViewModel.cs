/*
 * DatoDigitalViewModel groups DatoDigitalDocumento entries under a CodFuncionalidad and a
 * Referencia. Each document joins a DatoDigital_MH with its type and link records. It exposes the
 * file as a data URI, rebuilt on every read from DatoDigital.ARCHIVO and the content type that
 * MimeTypes.GetContentType returns for DatoDigital.NOMBRE. ObtenerDeBase64ABytes reverses this by
 * decoding the text after the last comma. DatoDigitalItem carries an upload as a Stream, and
 * DatoDigitalCorreo holds only string fields.
 */
using System;
using System.Collections.Generic;
using FendaNo.Comun;

namespace EvbeLio.HG.Modelo
{
    public class DatoDigitalViewModel
    {
		public decimal CodFuncionalidad { get; set; }
		public string Referencia { get; set; }
        public List<DatoDigitalDocumento> DatoDigitalDocumentoLista { get; set; }
    }
    public class DatoDigitalDocumento
    {
        public decimal CodFuncionalidad { get; set; }
        public DatoDigital_MH DatoDigital { get; set; }
        public TipoDatoDigital_MH TipoDatoDigital { get; set; }
		public DatoDigXFuncionalidad_MH DatoDigXFuncionalidad { get; set; }
		public DatoDigXMotivoSolicitud_MTTL DatoDigXMotivoSolicitud { get; set; }
		public string AgregarCumple { get; set; }
		/// <summary>
		/// The value is computed rather than stored. For example, the bytes {1,2,3} give "data:"
		/// plus the content type plus ";base64,AQID". If DatoDigital is null, the getter throws.
		/// </summary>
		public string DocumentoBase64
		{
			get
			{
				// A null ARCHIVO yields an empty string, which ObtenerDeBase64ABytes then turns
				// into null.
				if (DatoDigital.ARCHIVO != null)
				{
					string contentType = MimeTypes.GetContentType(DatoDigital.NOMBRE);
					return "data:" + contentType + ";base64," + Convert.ToBase64String(DatoDigital.ARCHIVO, 0, DatoDigital.ARCHIVO.Length);
				}
				else
					return string.Empty;
			}
		}
		// utilidad para recuperar los bytes originales
		public byte[] ObtenerDeBase64ABytes()
		{
			// Each access to DocumentoBase64 re-encodes the whole file, so this method encodes it
			// twice before decoding it.
			if (string.IsNullOrWhiteSpace(DocumentoBase64))
				return null;
			// Elimina el prefijo si lo tiene
			var partes = DocumentoBase64.Split(',');
			// Split always returns at least one element, so this takes the last part: the payload
			// after the prefix, or the whole string when there is no comma.
			var base64Puro = partes.Length > 0 ? partes[partes.Length - 1] : partes[0];
			return Convert.FromBase64String(base64Puro);
		}

	}
	public class DatoDigitalItem
	{
		public decimal CodDatoDigital { get; set; }
		public decimal CodTipoDatoDigital { get; set; }
		public string Nombre { get; set; }
		public System.IO.Stream Archivo { get; set; }
		public string Cumple { get; set; }
        public string Observaciones { get; set; }
    }

	/// <summary>
	/// Every field here is a string, including the type code, which is a decimal in the other
	/// classes of this file.
	/// </summary>
	public class DatoDigitalCorreo
	{
		public string CODTIPODATODIGITAL { get; set; }
		public string TIPODATODIGITAL { get; set; }
		public string ESOBLIGATORIO { get; set; }
		public string NOMBRE { get; set; }
		public string CUMPLE { get; set; }
		public string OBSERVACIONES { get; set; }
	}
}
