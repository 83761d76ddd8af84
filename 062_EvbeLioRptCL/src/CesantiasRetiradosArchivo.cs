/*
 * Writes a comma-separated text file of employees whose retirement is confirmed and dated within a
 * requested period, and stores it for a report request. Each row carries values that a database
 * function computes per employment. Inicializar sets the parameter XML, the request code and the
 * flags that Ejecutar and ResultadoParametro use. Ejecutar runs a single query and formats each
 * row into a line. It passes the row to GenerarNodoGuia, writes the line, and then finishes and
 * inserts the file, reporting progress and errors as request states.
 */
using System;
using System.Linq;
using System.Text;
using EVROLIN.HG.BD;
using System.Xml;
using System.Data;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Modelo;
// using EVROLIN.HG.Comun.Excepcion; (no part declares this namespace)

namespace EvbeLio.Rpt.CL
{
    public class CesantiasRetiradosArchivo : BaseBD, IArchivosPLanos
    {
        HerramientasReportes prcHerramientas;
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util = null;

        string sParamXML = "";
        long CodPeticion = 0;
        bool bCterEspeciales = false;
        bool bArchivoBase = false;

        public CesantiasRetiradosArchivo(Motor MotorBD)
            : base(MotorBD) 
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// The connection opens before the file is started. A single builder is shared by all rows
        /// and cleared at the start of each.
        /// </summary>
        public void Ejecutar()
        {
            string sNombreForma = "CesantiasRetiradosArchivo";
            string sNombreArchivoSalida = "CesantiasRetirados";
            StringBuilder sbSQL = new StringBuilder();
            decimal dFilas = 0;
            string sPuntero = ",";

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(sNombreForma, sNombreArchivoSalida, bArchivoBase);
                    using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
                    {

                        #region QUERY PRINCIPAL

                        // Each date and group parameter is declared once with CrearParam and then
                        // referenced by NombreParam, so one bound value serves every function call
                        // and the date filter. The function receives the concept codes 'CEDIA' and
                        // 'INGCE', and the last column is the sum of its 'CESAN' and 'CESPR'
                        // results. Only the detail with the latest non-null FechaIni per
                        // employment is kept. The centre cost uses LIKE with the value exactly as
                        // given, so any wildcard must come in the parameter.
                        dcSel.CommandText = @"Select e.CodEmpleado, e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, vd.CodCargoEmpresa, 
                                            vd.Grado, cc.CodAlterno, v.RetiroFecha, 
                                            VlrConceptoXVinculacion_FRCL(v.NumVinculacion,null," + Motor.CrearParam(dcSel, "FechaIni", DbType.Date) + "," + Motor.CrearParam(dcSel, "FechaFin", DbType.Date) + "," + Motor.CrearParam(dcSel, "Procedencias") + ",'CEDIA',3) DiasLaborados, " +
                                            "VlrConceptoXVinculacion_FRCL(v.NumVinculacion,null," + Motor.NombreParam("FechaIni") + "," + Motor.NombreParam("FechaFin") + "," + Motor.NombreParam("Procedencias") + ",'INGCE',3) IngresoBase, " +
                                            "VlrConceptoXVinculacion_FRCL(v.NumVinculacion,null," + Motor.NombreParam("FechaIni") + "," + Motor.NombreParam("FechaFin") + "," + Motor.NombreParam("Procedencias") + ",'CESAN',3) + " +
                                            "VlrConceptoXVinculacion_FRCL(v.NumVinculacion,null," + Motor.NombreParam("FechaIni") + "," + Motor.NombreParam("FechaFin") + "," + Motor.NombreParam("Procedencias") + ",'CESPR',3) Doceava " +
                                            "From " +
                                            "Empleado_TPP e, " +
                                            "VinculacionDet_TPP vd, " +
                                            "Vinculacion_TPP v, " +
                                            "CentroCosto_TPP cc " +
                                            "Where " +
                                            "v.NumVinculacion=vd.NumVinculacion " +
                                            "And e.CodEmpleado=v.CodEmpleado " +
                                            "And cc.CodCentroCosto=vd.CodCentroCosto " +
                                            "And v.RetiroFecha is not null " +
                                            "And v.RetiroConfirmado='S' " +
                                            "And v.RetiroFecha between " + Motor.NombreParam("FechaIni") + " And " + Motor.NombreParam("FechaFin") + " " +
                                            "And vd.CodCentroCosto like " + Motor.CrearParam(dcSel, "CentroCosto") + " " +
                                            "And vd.FechaIni is not null " +
                                            "And vd.FechaIni=( " +
                                            " Select Max(vde.FechaIni) From VinculacionDet_TPP vde " +
                                            " Where " +
                                            " vde.NumVinculacion=v.NumVinculacion " +
                                            " And vde.FechaIni is not null " +
                                            ") " +
                                            "And Exists( " +
                                            " Select 'X' From EsquemaGrupoDet_TCL eg " +
                                            " Where " +
                                            " eg.CodEsquema=vd.CodEsquema " +
                                            " And eg.CodEsquemaGrupo=" + Motor.CrearParam(dcSel, "Esquemas") +
                                            " )";

                        // XML positions: 0 start date, 1 end date, 2 scheme group, 3 origin group,
                        // 4 centre cost.
                        Motor.ValorParam(dcSel, "FechaIni", ResultadoParametro(0));
                        Motor.ValorParam(dcSel, "FechaFin", ResultadoParametro(1));
                        Motor.ValorParam(dcSel, "Esquemas", ResultadoParametro(2));
                        Motor.ValorParam(dcSel, "Procedencias", ResultadoParametro(3));
                        Motor.ValorParam(dcSel, "CentroCosto", ResultadoParametro(4));
                        #endregion
                        using (IDataReader idrDatos = dcSel.ExecuteReader())
                        {
                            while (idrDatos.Read())
                            {
                                // State is written on the first row and on every 500th row.
                                dFilas++;

                                //Guad cada 500 Filas
                                if (dFilas == 1 || (dFilas % 500 == 0))
                                    bdPeticion.CambiarEstado(CodPeticion,
                                        enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dFilas.ToString());

                                sbSQL.Clear();
                                // ?. only guards a null reference. A database null comes back as
                                // DBNull, whose ToString is empty, so a null column produces an
                                // empty field.
                                sbSQL.Append(idrDatos.GetValue(0)?.ToString() + sPuntero); //Cedula empleado
                                // Surnames are trimmed and joined with one space. With no second
                                // surname the field keeps a trailing space, as in 'GOMEZ ,'.
                                sbSQL.Append(idrDatos.GetValue(1).ToString().Trim() + " " + idrDatos.GetValue(2).ToString().Trim() + sPuntero); //Apellidos
                                // The joined names get an outer Trim, so a missing second name
                                // leaves no trailing space.
                                sbSQL.Append((idrDatos.GetValue(3).ToString().Trim() + " " + idrDatos.GetValue(4).ToString().Trim()).Trim() + sPuntero); //Nombres
                                sbSQL.Append(idrDatos.GetValue(5)?.ToString() + sPuntero); //Cargo
                                sbSQL.Append(idrDatos.GetValue(6)?.ToString() + sPuntero); //Grado
                                sbSQL.Append(idrDatos.GetValue(7)?.ToString() + sPuntero); //Centro Costos
                                // The retirement date is turned into text, parsed back and printed
                                // in the current culture's short date format. The query's not-null
                                // filter ensures there is always a value to parse.
                                sbSQL.Append(DateTime.Parse(idrDatos.GetValue(8).ToString()).ToShortDateString() + sPuntero); //Fecha de Retiro
                                sbSQL.Append(idrDatos.GetValue(9)?.ToString() + sPuntero); //Dias Laborados
                                sbSQL.Append(idrDatos.GetValue(10)?.ToString() + sPuntero); //Ingresos Base
                                // The last field has no trailing comma, so each line holds ten
                                // fields and nine commas.
                                sbSQL.Append(idrDatos.GetValue(11));
                                if (bCterEspeciales) sbSQL = prcHerramientas.ReemplazarCaracteresEspeciales(sbSQL);
                                // GenerarNodoGuia receives the reader while it is on the current
                                // row, before the line is written.
                                prcHerramientas.GenerarNodoGuia(idrDatos);
                                prcHerramientas.EscribirLinea(sbSQL, true, false, 0);
                            }
                        }

                    }
                    // Same closing order: state, finish the file, state, insert it as TXT for the
                    // request, then Terminado.
                    bdPeticion.CambiarEstado(CodPeticion,
                            enumPeticionEstado.Proceso, "Termina Generacion de Archivo");

                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion,
                        enumPeticionEstado.Proceso, "Inserta Archivo");

                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                    bdPeticion.CambiarEstado(CodPeticion,
                        enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and set the request to Error with the exception text;
                // nothing propagates.
                UtilHG.EventoCatch(ex);

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally{
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Writes Mensaje as a single line through the same writer as the data rows. It skips the
        /// special-character replacement and does not change the request state.
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            StringBuilder sbSQL = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(sbSQL, true, false, 0);
        }

        /// <summary>
        /// Sets the XML, the request code and the flags, creates a new PeticionBD and marks the
        /// request Proceso with 'Iniciando...'; this must run before Ejecutar.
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
            bdPeticion.CambiarEstado(CodPeticion,
                enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Loads the XML on every call and returns Param iIndex's Valor. It is a DateTime parsed as
        /// year/month/day with slashes when TipoDato is 'F', and a string otherwise; a missing node
        /// throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal dCod;
            object odValor;
            string sTipo;
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(sParamXML);
            XmlNode nodoPeticion = xmlDocument.GetElementsByTagName("PeticionReporte")[0];
            XmlNode nodo = nodoPeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            dCod = decimal.Parse(nodo.SelectSingleNode("Cod").InnerText);
            sTipo = nodo.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipo == "F")
                odValor = DateTime.ParseExact(nodo.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else odValor = nodo.SelectSingleNode("Valor").InnerText.ToString();
            return odValor;
        }
    }
}
