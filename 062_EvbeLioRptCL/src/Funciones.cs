/*
 * Produces a single-line TXT result for a report request by running one UtilHG helper, chosen by a
 * numeric option, and writing its output through HerramientasReportes. Inicializar must run first:
 * it stores the request's parameter XML, code and flags, and moves the request to Proceso.
 * Ejecutar then reads five positional parameters from that XML through ResultadoParametro and
 * builds the line. It then closes the file, stores it as a flat file for the request and marks the
 * request Terminado. Any exception along the way is logged, and the request is marked Error with
 * the exception text.
 */
using System;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    public class Funciones : BaseBD, IArchivosPLanos
    {
        private HerramientasReportes prcHerramientas;
        private PeticionBD bdPeticion;

        private UtilHG Funcion;

        /// <summary>
        /// Raw parameter XML set by Inicializar. Until then it is empty, and XmlDocument.LoadXml
        /// throws on an empty string, so every ResultadoParametro call needs Inicializar to have
        /// run.
        /// </summary>
        private string sParamXML = "";
        /// <summary>
        /// Request whose state moves through Proceso, Terminado or Error, and to which the
        /// generated file is attached.
        /// </summary>
        private long CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;

        public Funciones(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);

            Funcion = new UtilHG();
        }

        /// <summary>
        /// Overload with the single object parameter shape of WaitCallback and
        /// ParameterizedThreadStart; the argument is ignored.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string sNombreClase = "Funciones";
            string sModulo = "Funciones";
            string NomParam1 = "";
            string NomParam2 = "";
            string NomParam3 = "";
            string sDato = "";
            string Parametro = "";
            int Opcion = 0;
            StringBuilder sbLinea;

            long Posicion = 0;

            try
            {
                // The file is opened before any parameter is read, so a parsing failure below
                // still happens inside the try and sets the Error state.
                prcHerramientas.inicializarGeneracionArchivo(sNombreClase, sModulo, bArchivoBase);
                NomParam1 = ResultadoParametro(0).ToString();
                NomParam2 = ResultadoParametro(1).ToString();
                NomParam3 = ResultadoParametro(2).ToString();
                Parametro = ResultadoParametro(3).ToString();
                // Parameter 4 selects the helper; int.Parse throws on a non-numeric value, which
                // ends in the catch block.
                Opcion = int.Parse(ResultadoParametro(4).ToString());

                sbLinea = new StringBuilder();

                // An option outside 1 to 7 matches no case and leaves sbLinea empty, so an empty
                // line is still written and the request still ends Terminado.
                switch (Opcion)
                {
                    case 1:
                        // NomParam2 must parse as an int and NomParam3 must be exactly one
                        // character for char.Parse, otherwise a FormatException reaches the catch
                        // block.
                        sDato = Funcion.LPad(NomParam1, int.Parse(NomParam2), char.Parse(NomParam3));
                        sbLinea.Append(sDato);
                        break;

                    case 2:
                        sDato = Funcion.RPad(NomParam1, int.Parse(NomParam2), char.Parse(NomParam3));
                        sbLinea.Append(sDato);
                        break;

                    case 3:
                        // Decode is called twice, first with the three name parameters and then
                        // with Parametro added, and the two results are joined with a comma; the
                        // cast requires each result to be a string.
                        sDato = (string)Funcion.Decode(NomParam1, NomParam2, NomParam3);
                        sbLinea.Append(sDato + ",");

                        sDato = (string)Funcion.Decode(NomParam1, NomParam2, NomParam3, Parametro);
                        sbLinea.Append(sDato);
                        break;

                    case 4:
                        // Options 4 and 5 call the two Substr overloads; NomParam2, and for option
                        // 4 also NomParam3, must parse as ints.
                        sDato = Funcion.Substr(NomParam1, int.Parse(NomParam2), int.Parse(NomParam3));
                        sbLinea.Append(sDato);
                        break;

                    case 5:
                        sDato = Funcion.Substr(NomParam1, int.Parse(NomParam2));
                        sbLinea.Append(sDato);
                        break;

                    case 6:
                        // Writes the current time in three custom formats joined by commas, using
                        // the current culture's month names: dd/MM/yyyy, dd-MMM-yyyy with the
                        // abbreviated month, and dd-MMMMM-yyyy, where five M's give the full month
                        // name just as MMMM does.
                        DateTime fecha = DateTime.Now;
                        // Forma 1
                        sDato = fecha.ToString("dd/MM/yyyy");
                        sbLinea.Append(sDato + ",");

                        // Forma 2
                        sDato = fecha.ToString("dd-MMM-yyyy");
                        sbLinea.Append(sDato + ",");

                        // Forma 3
                        sDato = fecha.ToString("dd-MMMMM-yyyy");
                        sbLinea.Append(sDato);
                        break;

                    // Ignores the request parameters and calls Nvl on fixed inputs: a non-empty
                    // string, an int, an empty string, a null string and a null literal with an
                    // int default. The five results are written comma-separated.
                    case 7:
                        string v1 = "abcd";
                        sDato = Funcion.Nvl(v1, "bcda").ToString();
                        sbLinea.Append(sDato + ",");

                        int v2 = 1;
                        sDato = Funcion.Nvl(v2, 1).ToString();
                        sbLinea.Append(sDato + ",");

                        string v3 = "";
                        sDato = Funcion.Nvl(v3, "bcda").ToString();
                        sbLinea.Append(sDato + ",");

                        string v4 = null;
                        sDato = Funcion.Nvl(v4, "bcda").ToString();
                        sbLinea.Append(sDato + ",");

                        sDato = Funcion.Nvl(null, 25).ToString();
                        sbLinea.Append(sDato);
                        break;
                }

                // Writes the built line with a trailing line break and the reserve flag off,
                // starting at position 0.
                Posicion = prcHerramientas.EscribirLinea(sbLinea, true, false, Posicion);

                prcHerramientas.TerminarGeneracionArchivo();

                // Runs after TerminarGeneracionArchivo, so the file is closed before it is stored
                // for the request as TXT.
                prcHerramientas.InsertarArchivoPlano(false, CodPeticion, "TXT");

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
            }
            catch (Exception ex)
            {
                // Logs the exception, then records its full ToString text, stack trace included,
                // as the request's error message.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
        }

        /// <summary>
        /// Stores the request context read later by Ejecutar and ResultadoParametro. It replaces
        /// the PeticionBD created in the constructor with a new one and marks the request Proceso.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the Valor of the parameter at zero-based position iIndex, reparsing the whole
        /// XML on every call. A type F parameter comes back as DateTime; anything else comes back
        /// as string.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object oValor;
            string sTipoDato;

            XmlDocument xDoc = new XmlDocument();

            xDoc.LoadXml(sParamXML);
            // Uses the first PeticionReporte element and its Params child. An index past the last
            // Param yields a null node, so the following line then throws NullReferenceException.
            XmlNode xNodePeticion = xDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xNodeParam = xNodePeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            iCod = decimal.Parse(xNodeParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = xNodeParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // Type F values must match yyyy/MM/dd exactly. The null provider means the current
            // culture, and a mismatch throws FormatException.
            if (sTipoDato == "F")
                oValor = DateTime.ParseExact(xNodeParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = xNodeParam.SelectSingleNode("Valor").InnerText.ToString();

            return oValor;
        }
    }
}
