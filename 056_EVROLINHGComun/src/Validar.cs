using Newtonsoft.Json.Linq;
using EVROLIN.HG.Comun.Entidades;
using EVROLIN.HG.Comun.Recursos;
using System;
using System.Data.Common;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;

namespace EVROLIN.HG.Comun
{
	/// <summary>
	/// Static checks for imported text values, plus instance methods that convert a value using the
	/// XML column layout.
	/// </summary>
	public class Validar
	{
		/// <summary>
		/// Verifica que sea un numero valido
		/// </summary>
		/// <param name="Valor"></param>
		/// <returns></returns>
		public static bool EsNumero(string Valor)
		{
			// Decimal.Parse uses the current culture. Any exception, including overflow or a null
			// value, yields false.
			bool Valida = false;

			try
			{
				decimal dato = Decimal.Parse(Valor);
				Valida = true;
			}
			catch { }

			return Valida;
		}

		/// <summary>
		/// Vrifica que el valor indicado en el separador decimal
		/// use el definido por la CurrentCulture
		/// </summary>
		/// <param name="Valor"></param>
		/// <returns></returns>
		public static bool SeperadorDecimalValido(string Valor)
		{
			// Only the first '.' or ',' in the value decides the result, and it is compared with
			// the culture's currency separator. With ',' as separator, "1.234,5" fails because '.'
			// comes first. An empty string returns false.
			bool Valida = false;

			for (int i = 0; i <= Valor.Length - 1; i++)
			{
				if (Valor.Substring(i, 1) == "." || Valor.Substring(i, 1) == ",")
				{
					if (Valor.Substring(i, 1) == CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator)
					{
						Valida = true;
						break;
					}
					else
					{
						Valida = false;
						break;
					}
				}
				Valida = true;
			}

			return Valida;
		}

		/// <summary>
		/// Verifica que sea un rango de hora valido 
		/// 00:00-12:59
		/// </summary>
		/// <param name="Valor"></param>
		/// <returns></returns>
		public static bool EsHora(string valor)
		{
			// The pattern is not anchored, so text around the time is accepted ("10:30pm"
			// matches). Hours must be two digits from 00 to 12.
			Regex regex = new Regex(@"([0][0-9]|1[0-2]):[0-5][0-9]");
			Match match = regex.Match(valor);
			return match.Success;
		}

		/// <summary>
		/// Verifica que el dato firme en la estructura reciba un valor en blanco
		/// ademas de validar que es un numero
		/// </summary>
		/// <param name="Valor"></param>
		/// <returns></returns>
		public static bool EsNumeroBlanco(string Valor)
		{
			bool Valida = false;

			// Whitespace-only counts as blank and is valid. A null value throws here, outside the
			// try.
			if (Valor.Trim().Length == 0)
				return true;
			else
			{
				try
				{
					decimal dato = Decimal.Parse(Valor);
					Valida = true;
				}
				catch { }

				return Valida;
			}
		}

		/// <summary>
		/// Verificar que el parametro recibido sea una fecha valida
		/// </summary>
		/// <param name="Valor"></param>
		/// <returns></returns>
		public static bool EsFecha(string Valor)
		{
			bool Valida = false;

			try
			{
				// The class is fully qualified because the static method Fecha below would
				// otherwise be resolved here. Any exception from ParseFecha means the value is not
				// valid.
				DateTime Fecha = EVROLIN.HG.Comun.Fecha.ParseFecha(Valor);
				Valida = true;
			}
			catch { }

			return Valida;
		}

		/// <summary>
		/// Verifica que el dato firme en la estructura reciba un valor en blanco
		/// ademas de validar que es una fecha
		/// </summary>
		/// <param name="Valor"></param>
		/// <returns></returns>
		public static bool EsFechaBlanco(string Valor)
		{
			bool Valida = false;

			if (Valor.Trim().Length == 0)
				return true;
			else
			{
				try
				{
					DateTime Fecha = EVROLIN.HG.Comun.Fecha.ParseFecha(Valor);
					Valida = true;
				}
				catch { }

				return Valida;
			}
		}

		/// <summary>
		/// Verificar que el parametro recibido sea una fecha y hora valida
		/// </summary>
		/// <param name="Valor"></param>
		/// <returns></returns>
		public static bool EsFechaHora(string Valor)
		{
			bool Valida = false;

			try
			{
				// Same rule as EsFecha, but through ParseFechaHora.
				DateTime Fecha = EVROLIN.HG.Comun.Fecha.ParseFechaHora(Valor);
				Valida = true;
			}
			catch { }

			return Valida;
		}

		/// <summary>
		/// Verifica que el dato firme en la estructura reciba un valor en blanco
		/// ademas de validar que es una fecha
		/// </summary>
		/// <param name="Valor"></param>
		/// <returns></returns>
		public static bool EsFechaHoraBlanco(string Valor)
		{
			bool Valida = false;

			if (Valor.Trim().Length == 0)
				return true;
			else
			{
				try
				{
					DateTime Fecha = EVROLIN.HG.Comun.Fecha.ParseFechaHora(Valor);
					Valida = true;
				}
				catch { }

				return Valida;
			}
		}

		/// <summary>
		/// Verifica que el parametro resepcionado sea un email
		/// con estructura valida
		/// Mediante la utilizaxion del API RegExp del SO
		/// </summary>
		/// <param name="Valor"></param>
		/// <returns></returns>
		public static bool EsEmail(string Valor)
		{
			bool Valida = false;

            Regex reg = new Regex(@"^([\w\d\-\.]+)@([\w\d\-]+\.)+([a-zA-Z\d]{2,6})(\.[a-zA-Z\d]{2})?$");
			Match mat = reg.Match(Valor);

			if (mat.Success)
				Valida = true;
			else
				Valida = false;

			return Valida;
		}


		/// <summary>
		/// Verifica que el dato firme en la estructura reciba un valor en blanco
		/// ademas de validar que es un email
		/// </summary>
		/// <param name="Valor"></param>
		/// <returns></returns>
		public static bool EsEmailBlanco(string Valor)
		{
			bool Valida = false;

			if (Valor.Trim().Length == 0)
				return true;
			else
			{
				Regex reg = new Regex(@"^([\w\d\-\.]+)@([\w\d\-]+\.)+([a-zA-Z\d]{2,6})(\.[a-zA-Z\d]{2})?$");
				Match mat = reg.Match(Valor);

				if (mat.Success)
					Valida = true;
				else
					Valida = false;

				return Valida;
			}

		}
		

		/// <summary>
		/// Esta funcion realisa la validacion de un valor del
		/// dato recibido segun la estrutura asociada del dia.
		/// funciona con la estructura del dia XML y valida 
		/// segun el contenido de un indice de la estructura recibida
		/// </summary>
		/// <param name="EstructuraXML"></param>
		/// <param name="NumColumna"></param>
		/// <param name="Valor"></param>
		/// <returns></returns>
		public object ValidarxEstrucXML(string EstructuraXML, int NumColumna, string Valor)
		{
			// Expects an Estructura element with Columna children. Each column has name, type and
			// nullable attributes and an optional formato. NumColumna is zero-based, while
			// messages show NumColumna + 1. Every failure is rethrown as ApplicationException
			// carrying Error.
			string TipDat = "";
			string Error = "";
			string Nom = "";
			string Nul;
			object Validado = DBNull.Value;
			string formatoValor = "";

			try
			{
				if (EstructuraXML.Length == 0)
					throw new ApplicationException("Error de Parametros. No tiene estructuraXML");

				XmlDocument Doc = new XmlDocument();
				Doc.LoadXml(EstructuraXML);
				XmlNode EsXML = Doc.GetElementsByTagName("Estructura")[0];
				XmlNode EsCol = EsXML.SelectNodes("Columna")[NumColumna];

				Nom = EsCol.Attributes["name"].InnerText;
				TipDat = EsCol.Attributes["type"].InnerText;
				Nul = EsCol.Attributes["nullable"].InnerText;

				// formato is optional, so it is read only when the attribute exists.
				for (int i = 0; i < EsCol.Attributes.Count; i++)
				{
					switch (EsCol.Attributes[i].Name)
					{
						case "formato":
							formatoValor = EsCol.Attributes["formato"].InnerText;
							break;
					}
				}

				// nullable "0" marks a required column. Only a zero-length value counts as
				// missing, so spaces pass this check.
				if (Nul == "0")
					if (Valor.Length == 0)
					{
						Error = string.Format("Error de Datos,Columna:'{1}',Nombre Campo Requerido:'{0}' sin Valor", Nom, NumColumna + 1);
						throw new ApplicationException(Error);
					}

				// Set before parsing so that a parse failure in the switch is reported with this
				// text by the catch.
				Error = string.Format("Error de Datos,Columna:'{1}',NombreCampo:'{0}',TipoDatoEsperado:'{2}' Valor:'{3}'", Nom, NumColumna + 1, TipDat, Valor);
				if (Valor.Length > 0)
				{
					// A type not listed here leaves DBNull.Value as the result.
					switch (TipDat)
					{
						case "Decimal":
							Validado = Decimal.Parse(Valor);
							break;
						case "Int":
							Validado = Int32.Parse(Valor);
							break;
						case "Long":
							Validado = Int64.Parse(Valor);
							break;
						case "DateTime":
							// In a DateTime column, "0" means no date.
							if (Valor == "0")
								return DBNull.Value;

							if (formatoValor.Length == 0)
							{
								// The culture's short date pattern is used only to word the
								// message. The value goes through ParseFecha.
								formatoValor = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
								Error = string.Format("Error de Datos,Columna:'{1}',NombreCampo:'{0}',TipoDatoEsperado:'{2}.{4}' Valor:'{3}'", Nom, NumColumna + 1, TipDat, Valor, formatoValor);
								Validado = EVROLIN.HG.Comun.Fecha.ParseFecha(Valor);
							}
							else
							{
								Error = string.Format("Error de Datos,Columna:'{1}',NombreCampo:'{0}',TipoDatoEsperado:'{2}.{4}' Valor:'{3}'", Nom, NumColumna + 1, TipDat, Valor, formatoValor);
								// A value that does not fit formato throws here and is reported
								// with the format in the message.
								Validado = DateTime.ParseExact(Valor, formatoValor, null);
							}

							break;
						case "Object":
							Validado = Valor;
							break;
						case "String":
							Validado = Valor;
							break;
					}
				}
				else
				{
					Validado = DBNull.Value;
				}
				return Validado;
			}
			catch (Exception)
			{
				throw new ApplicationException(Error);
			}
		}

		/// <summary>
		/// Esta funcion realisa la validacion de un valor del
		/// dato recibido segun la estrutura asociada del dia.
		/// funciona con la estructura del dia XML y valida 
		/// segun el contenido de un indice de la estructura recibida
		/// </summary>
		/// <param name="EstructuraXML"></param>
		/// <param name="NumColumna"></param>
		/// <param name="Valor"></param>
		/// <returns></returns>
		public object ValidarxEstrucXML2(string EstructuraXML, int NumColumna, string Valor, string CodEmpleado = "")
		{
			// Same column layout as ValidarxEstrucXML. Dates are read as dd/MM/yyyy through
			// ConvertirFecha, and CodEmpleado is added to messages when it is not empty.
			string TipDat = "";
			string Error = "";
			string Nom = "";
			string Nul;
			object Validado = DBNull.Value;
			string formatoValor = "";

			try
			{
				if (EstructuraXML.Length == 0)
					throw new ApplicationException("Error de Parametros. No tiene estructuraXML");

				XmlDocument Doc = new XmlDocument();
				Doc.LoadXml(EstructuraXML);
				XmlNode EsXML = Doc.GetElementsByTagName("Estructura")[0];

				XmlNode EsCol = EsXML.SelectNodes("Columna")[NumColumna];

				Nom = EsCol.Attributes["name"].InnerText;
				TipDat = EsCol.Attributes["type"].InnerText;
				Nul = EsCol.Attributes["nullable"].InnerText;

				for (int i = 0; i < EsCol.Attributes.Count; i++)
				{
					switch (EsCol.Attributes[i].Name)
					{
						case "formato":
							formatoValor = EsCol.Attributes["formato"].InnerText;
							break;
					}
				}

				// This replaces any formato attribute, but only in the message text.
				// ConvertirFecha reads fixed positions.
				if (TipDat =="DateTime") {
					formatoValor = "dd/MM/yyyy";
				}

				if (Nul == "0")
					if (Valor.Length == 0)
					{
						if (CodEmpleado == "")
							Error = string.Format("Error de Datos,Columna:'{1}', Nombre Campo Requerido:'{0}' sin Valor", Nom, NumColumna + 1);
						else
							Error = string.Format("Error de Datos,Columna:'{1}', Nombre Campo Requerido:'{0}' sin Valor, CodEmpleado={2} ", Nom, NumColumna + 1, CodEmpleado);

						throw new ApplicationException(Error);
					}


				if (CodEmpleado == "")
					Error = string.Format("Error de Datos,Columna:'{1}',NombreCampo:'{0}',TipoDatoEsperado:'{2}' Valor:'{3}' Formato:'{4}' ", Nom, NumColumna + 1, TipDat, Valor, formatoValor);
				else
					Error = string.Format("Error de Datos,Columna:'{1}',NombreCampo:'{0}',TipoDatoEsperado:'{2}' Valor:'{3}' Formato:'{4}' CodEmpleado={5}", Nom, NumColumna + 1, TipDat, Valor, formatoValor, CodEmpleado);

				if (Valor.Length > 0)
				{
					switch (TipDat)
					{
						case "Decimal":
							Validado = Decimal.Parse(Valor);
							break;
						case "Int":
							Validado = Int32.Parse(Valor);
							break;
						case "Long":
							Validado = Int64.Parse(Valor);
							break;
						case "DateTime":
							Validado = ConvertirFecha(Valor, Nom);
							break;
						case "Object":
							Validado = Valor;
							break;
						case "String":
							Validado = Valor;
							break;
					}
				}
				else
				{
					Validado = DBNull.Value;
				}
				return Validado;
			}
			catch (Exception e)
			{
				// Error is still empty only if the failure came before the column was read, for
				// example bad XML, a missing column or a missing attribute. The exception's own
				// message is used then.
				if (string.IsNullOrEmpty(Error))
                    Error = e.Message + "; " + (e.InnerException != null ? e.InnerException.Message : string.Empty);

                throw new ApplicationException(Error);
			}
		}

		/// <summary>
		/// funcion para convertir un string a fecha
		/// </summary>
		/// <param name="Dato"></param>
		/// <param name="Campo"></param>
		/// <returns></returns>
		public DateTime ConvertirFecha(string Dato, string Campo)
		{
			// Day comes from chars 0-1, month from 3-4 and year from 6-9. Separators are not
			// checked and anything after char 10 is ignored: "05-03-2024 10:00" gives 5 March
			// 2024. A short string or a non-numeric part fails with the field name.
			int Dia = 0;
			int Mes = 0;
			int Anyo = 0;
			DateTime Fecha;
			try
			{
				if (EsNumero(Dato.Substring(0, 2)))
					Dia = Int32.Parse(Dato.Substring(0, 2));

				if (EsNumero(Dato.Substring(3, 2)))
					Mes = Int32.Parse(Dato.Substring(3, 2));

				if (EsNumero(Dato.Substring(6, 4)))
					Anyo = Int32.Parse(Dato.Substring(6, 4));

				Fecha = new DateTime(Anyo, Mes, Dia);
				return Fecha;
			}
			catch
			{
				throw new ApplicationException(Campo + " no es valida");
			}
		}

		/// <summary>
		/// funcion para convertir un string a fecha
		/// </summary>
		/// <param name="Dato"></param>
		/// <returns></returns>
		public DateTime ConvertirFecha(string Dato)
		{
			// Same fixed-position rule as the overload above, with a generic message.
			int Dia = 0;
			int Mes = 0;
			int Anyo = 0;
			DateTime Fecha;
			try
			{
				if (EsNumero(Dato.Substring(0, 2)))
					Dia = Int32.Parse(Dato.Substring(0, 2));

				if (EsNumero(Dato.Substring(3, 2)))
					Mes = Int32.Parse(Dato.Substring(3, 2));

				if (EsNumero(Dato.Substring(6, 4)))
					Anyo = Int32.Parse(Dato.Substring(6, 4));

				Fecha = new DateTime(Anyo, Mes, Dia);
				return Fecha;
			}
			catch
			{
				throw new ApplicationException("Fecha no valida");
			}
		}


		/// <summary>
		/// Funcion que ejecuta el comando recibido para verificar si
		/// los campos a monitorear han cambiado
		/// Se espera un separador ',' a la lista de los campos
		/// 
		/// Omite la solicitud en caso de no poder
		/// obtener la configuraci? de monitorio
		/// </summary>
		/// <param name="Comando"></param>
		/// <returns></returns>
		public static bool EsCambioMonitoreo(DbCommand Comando, string sPistaValorAnterior, string sCamposMonitoreo)
		{
			// Returns true as soon as one parameter listed in sCamposMonitoreo has a value that
			// differs from the property of the same name in the previous-value JSON. Names are
			// compared case-insensitively after ':' and '@' are removed, and values are compared
			// as case-insensitive strings. Any failure returns false.
			try
			{
				bool Monitoreo = false;
				string[] regConfigMonitor = sCamposMonitoreo.Split(',');

				// Every bracket is removed, including any inside values, so a single-element JSON
				// array parses as an object.
				sPistaValorAnterior = sPistaValorAnterior.Replace("[", "");
				sPistaValorAnterior = sPistaValorAnterior.Replace("]", "");

				JObject values = Newtonsoft.Json.JsonConvert.DeserializeObject<JObject>(sPistaValorAnterior);

                int iCampoAbuscar = 0;

				for (int i = 0; i < Comando.Parameters.Count; i++)
                {
					// A parameter whose value or previous entry is missing throws and is skipped,
					// counting as unchanged.
					try
					{
						//Indicar que el campo necesita ser validado por su valor
						for (int j = 0; j < regConfigMonitor.Length; j++)
							if (string.Compare(regConfigMonitor[j].Trim(), Comando.Parameters[iCampoAbuscar].ParameterName.Replace(":", "").Replace("@", ""), true) == 0)
							{
								Monitoreo = true;
								break;
							}

						//Si el valor cambio se indica el monitoreo
						if (Monitoreo && string.Compare(values[Comando.Parameters[iCampoAbuscar].ParameterName.Replace(":", "").Replace("@", "")].ToString(), Comando.Parameters[iCampoAbuscar].Value.ToString(), true) != 0)
						{
							return true;
						}
					}
					catch (Exception) { }

					// Reset so that one monitored parameter does not mark the next one.
					Monitoreo = false;
					iCampoAbuscar++;
				}
            }
			catch (Exception) { }

			return false;
		}

        #region ayudas

        /// <summary>
        /// True only for a non-null, non-DBNull, non-blank value that parses as decimal in the
        /// current culture. Otherwise dValor is null.
        /// </summary>
        public static bool Numero(object oValor, out decimal? dValor)
        {
            dValor = null;
            decimal d;
            if (oValor != null && oValor != DBNull.Value && !string.IsNullOrWhiteSpace(oValor.ToString()) && decimal.TryParse(oValor.ToString(), out d))
            {
                dValor = d;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Always returns true. null and DBNull give a null sValor.
        /// </summary>
        public static bool Texto(object oValor, out string sValor)
        {
            sValor = null;
            if (oValor != null && !(oValor is DBNull))
                sValor = oValor.ToString();
            return true;
        }

        /// <summary>
        /// DateTime values are returned as they are. Anything else goes through its ToString text
        /// and must pass EsFecha.
        /// </summary>
        public static bool Fecha(object oValor, out DateTime? dtValor)
        {
            dtValor = null;
            if (oValor != null && oValor != DBNull.Value && !string.IsNullOrWhiteSpace(oValor.ToString()))
            {

                if (oValor.GetType() == typeof(DateTime))
                {
                    dtValor = (DateTime)oValor;
                    return true;
                }

                if (EsFecha(oValor.ToString()))
                {
                    dtValor = EVROLIN.HG.Comun.Fecha.ParseFecha(oValor.ToString());
                    return true;
                }
            }
            return false;
        }

        #endregion

    }
}
