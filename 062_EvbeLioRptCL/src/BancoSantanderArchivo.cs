/*
 * Builds a fixed-width text payment file for one payroll run. Inicializar stores the request XML
 * and request id, and Ejecutar then queries each employee's summed income and deductions. Ejecutar
 * formats one line per result row and passes it to the report helper, which later stores the
 * finished file against the request. Parameters are read by position from the request XML through
 * ResultadoParametro, and progress, completion and errors are written to the request record
 * through PeticionBD. Inicializar must run first: an empty parameter string makes the XML load
 * throw, which lands in Ejecutar's catch.
 */
using System;
using System.Text;
using System.Data;
using System.Xml;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    public class BancoSantanderArchivo : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Report helper that owns the output file. inicializarGeneracionArchivo opens it,
        /// EscribirLinea adds one line per row, TerminarGeneracionArchivo closes it, and
        /// InsertarArchivoPlano stores it.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Holds the same connection as the using block, so the finally block can close it if it is
        /// still open.
        /// </summary>
        IDbConnection cnBD;
        PeticionBD bdPeticion;

        UtilHG Funcion;

        private UtilRptBD Util;
        /// <summary>
        /// Request id that every CambiarEstado call reports against, so it only has a value after
        /// Inicializar.
        /// </summary>
        long CodPeticion;

        /// <summary>
        /// When true, each built line goes through ReemplazarCaracteresEspeciales before it is
        /// written.
        /// </summary>
        bool bCterEspeciales;
        bool bArchivoBase;

        /// <summary>
        /// Request parameters as XML text, parsed again on every ResultadoParametro call.
        /// </summary>
        private string sParamXML = "";

        public BancoSantanderArchivo(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Takes an object argument and ignores it, so the run can be passed where a one-object
        /// callback is expected.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        public void Ejecutar()
        {
            string sTituloInforme = "BancoSantander";

            decimal dCodBanco = 0;
            string sCuentaTipo = "0";

            decimal dCantidad = 0;
            decimal iNeto = 0;
            StringBuilder sbTexto = new StringBuilder();
            string sNombre, sNombre2;
            int iConsecutivo;
            IDataReader dr;

            try
            {
                using (IDbConnection dbConnection = cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    /*****Parametrizar Archivo*****/
                    prcHerramientas.inicializarGeneracionArchivo(sTituloInforme, "BancoSantander", bArchivoBase);
                    /*****FIN Parametrizar Archivo*****/
                    string sNroCuenta = ResultadoParametro(0).ToString();

                    /*****Consulta de la BD y Recorrido del DataReader*****/
                    using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                    {
                        dbCommand.CommandText = @"Select e.CodEmpleado, e.NumDocumento, e.CodTipoDocumento, e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, lb.CodBanco, lb.TipoCuenta, lb.NumCuenta, Sum(s.SumaIngresos), Sum(s.SumaEgresos), ep.NitPersonaJuridica, ep.DigitoVerificacion, ep.PersonaJuridica
                        From Empleado_TPP e, Vinculacion_TPP v, VinculacionDet_TPP vd, LiquidacionBase_TCL lb, SumIngresosEgresos_VICL s, Banco_TH b, PersonaJuridica_TPP ep
                        Where vd.NumVinculacion=lb.NumVinculacion
                        And vd.VinculacionDet=lb.VinculacionDet
                        And v.NumVinculacion=lb.NumVinculacion
                        And e.CodEmpleado=v.CodEmpleado
                        And s.CodNomina=lb.CodNomina
                        And s.NumVinculacion=lb.NumVinculacion
                        And b.CodBanco=lb.CodBanco
                        And lb.CodNomina=" + Motor.CrearParam(dbCommand, "Liquidacion") + @"
                        And vd.CodCentroCosto like " + Motor.CrearParam(dbCommand, "CentroCosto") + @"
                        And Exists(
                            Select 'X' From EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp,BancoGrupoDet_TCL bg
                            Where eg.CodEsquema=vd.CodEsquema
                            And gp.CodProcedencia=s.CodProcedencia
                            And bg.CodBanco=lb.CodBanco
                            And eg.CodEsquemaGrupo=" + Motor.CrearParam(dbCommand, "Esquemas") + @"
                            And gp.CodGrupoProcedencia=" + Motor.CrearParam(dbCommand, "Procedencias") + @"
                            And bg.CodBancoGrupo=" + Motor.CrearParam(dbCommand, "BancoGrupo") + @"
                            )
                        Group by e.CodEmpleado, e.NumDocumento, e.CodTipoDocumento, e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, lb.CodBanco, lb.TipoCuenta, lb.NumCuenta, ep.NitPersonaJuridica, ep.DigitoVerificacion, ep.PersonaJuridica";

                        // Parameters are bound by their position in the request XML. CentroCosto
                        // is compared with LIKE, so its value can carry wildcards.
                        Motor.ValorParam(dbCommand, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(dbCommand, "Esquemas", ResultadoParametro(1));
                        Motor.ValorParam(dbCommand, "Procedencias", ResultadoParametro(2));
                        Motor.ValorParam(dbCommand, "CentroCosto", ResultadoParametro(3));
                        Motor.ValorParam(dbCommand, "BancoGrupo", ResultadoParametro(4));

                        using (dr = dbCommand.ExecuteReader())
                        {

                            while (dr.Read())
                            {
                                dCantidad++;

                                // Progress is reported on the first row and on every 500th row,
                                // for example rows 1, 500 and 1000.
                                if (dCantidad == 1 || dCantidad % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dCantidad.ToString());

                                /*****Procesar Informacion Particular*****/
                                dCodBanco = decimal.Parse(Funcion.Nvl(dr, 7, "0").ToString());
                                // Ordinals follow the SELECT list: 7 is CodBanco, 8 TipoCuenta, 9
                                // NumCuenta, and 10 and 11 are the summed income and deductions.
                                // Nulls in columns 7 to 9 become "0".
                                sCuentaTipo = Funcion.Nvl(dr, 8, "0").ToString();
                                sNombre = (dr.GetValue(3).ToString().Trim() + " " + dr.GetValue(4).ToString().Trim()).Trim();
                                sNombre2 = (dr.GetValue(5).ToString().Trim() + " " + dr.GetValue(6).ToString().Trim()).Trim();
                                // Net is income minus deductions with the fraction cut off, not
                                // rounded: 1500000.75 - 200000.20 = 1300000.55, which becomes
                                // 1300000. A null in column 10 or 11 makes decimal.Parse throw.
                                iNeto = decimal.Parse(dr.GetValue(10).ToString()) - decimal.Parse(dr.GetValue(11).ToString());
                                iNeto = decimal.Truncate(iNeto);
                                //Ponemos ceros en el centavo del valor neto!!!
                                sNroCuenta = Funcion.Nvl(dr, 9, "0").ToString();
                                // The consecutive number comes from parameter 6 and is the same on
                                // every line; it must parse as an int.
                                iConsecutivo = int.Parse(ResultadoParametro(6).ToString());
                                /*****Fin Procesar Informacion Particular*****/

                                /*****Construccion de la línea del archivo*****/
                                sbTexto.Clear();
                                // Layout in order: document number padded to 15 with zeros, name
                                // to 22, account to 17, amount to 15, 80 blanks, document type to
                                // 2, account type, bank code to 4, the fixed "0001" and the
                                // consecutive number.
                                sbTexto.Append(Funcion.LPad(dr.GetValue(1).ToString(), 15, '0'));
                                sbTexto.Append(Funcion.RPad(sNombre + " " + sNombre2, 22, ' '));
                                sbTexto.Append(Funcion.RPad(sNroCuenta, 17, ' '));
                                // The two appended zeros act as the cents digits: a net of 1300000
                                // becomes "130000000" and is padded to "000000130000000".
                                sbTexto.Append(Funcion.LPad(iNeto.ToString() + "00", 15, '0'));
                                sbTexto.Append(Funcion.LPad(" ", 80, ' '));
                                sbTexto.Append(Funcion.LPad(dr.GetValue(2).ToString(), 2, '0'));
                                sbTexto.Append(Funcion.Decode(sCuentaTipo, "1", "1", "2", "2"));
                                sbTexto.Append(Funcion.LPad(dCodBanco.ToString(), 4, '0'));
                                sbTexto.Append("0001");
                                sbTexto.Append(iConsecutivo);

                                // The replacement returns the builder to use, so its result is
                                // assigned back before writing.
                                if (bCterEspeciales) sbTexto = prcHerramientas.ReemplazarCaracteresEspeciales(sbTexto);

                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(sbTexto, true, false, 0);                                
                            }
                        }
                    }
                    /*****Fin Consulta de la BD y Recorrido del DataReader*****/
                    prcHerramientas.GenerarNodoGuia(dr);
                    // These steps run in order: close the file, store it as TXT, then mark the
                    // request Terminado.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

                }
            }
            catch (Exception e)
            {
                UtilHG.EventoCatch(e);
                // Any failure marks the request as Error, with the full exception text as its
                // message.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // Closes the connection only if it is still open; the using block also disposes
                // it.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }

        }

        /// <summary>
        /// Writes the message as one line of the file being generated, through the same helper
        /// Ejecutar uses.
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            var Texto = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(Texto, true, false, 0);
        }
        /// <summary>
        /// Stores the run settings and reports the request as started. It builds a new PeticionBD,
        /// replacing the one the constructor made.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the zero-based iIndex-th Param under PeticionReporte/Params. Type "F" values are
        /// parsed as dates in yyyy/MM/dd form, and other types return the raw text. An index past
        /// the last Param leaves xTemp null, so the next line throws. A non-numeric Cod makes
        /// decimal.Parse throw.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCodParametro;
            object oResultado;
            String sTipoDato;

            XmlDocument xParametros = new XmlDocument();
            // A null resolver keeps the parser from fetching external resources that the XML
            // refers to.
            xParametros.XmlResolver = null;
            xParametros.LoadXml(sParamXML);

            XmlNode xParam = xParametros.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xTemp = xParam.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            iCodParametro = decimal.Parse(xTemp.SelectSingleNode("Cod").InnerText);
            sTipoDato = xTemp.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipoDato == "F")
                oResultado = DateTime.ParseExact(xTemp.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oResultado = xTemp.SelectSingleNode("Valor").InnerText.ToString();

            return oResultado;
        }
    }
}
