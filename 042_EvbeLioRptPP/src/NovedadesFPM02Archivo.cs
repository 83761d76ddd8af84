/*
 * Exports the FPM02 novelty records of one period as comma-separated lines, one per row of the
 * NovedadesFPM02_VRPP view, and stores them as a TXT file for a report request. Inicializar
 * supplies the request XML and flags. Ejecutar reads five positional parameters from that XML,
 * runs a single filtered query and formats each row. Progress and the final state are reported
 * through PeticionBD.
 */
using System;
using System.Data;
using System.Text;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Xml;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.PP
{
    /// <summary>
    /// Archivo Plano Novedadse FPM02
    /// </summary>
    public class NovedadesFPM02Archivo : BaseBD, IArchivosPLanos 
    {
        /// <summary>
        /// Raw request XML, reparsed by ResultadoParametro on every call.
        /// </summary>
        private string sParamXML = "";
        private long CodPeticion;
        private bool bCterEspeciales;
        /// <summary>
        /// bCterEspeciales turns on special-character replacement for each line; bArchivoBase goes
        /// to file initialization and insertion.
        /// </summary>
        private bool bArchivoBase;

        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;

        private HerramientasReportes prcHerramientas;

        /// <summary>
        /// Creates all helpers here, including PeticionBD, which Inicializar creates again.
        /// </summary>
        public NovedadesFPM02Archivo(Motor MotorBD) : base(MotorBD) {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Ejecuta en proceso
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        public void Ejecutar() {
            string sModuloRpt = "NovedadesFPM02";
            string sNombreArchivo = "NovedadesFPM02";

            StringBuilder sb = new StringBuilder();
            decimal decRegistro = 0;
            String strFeActoAdmi, strFeIni, strFeAAReemplazo;

            // Fields are separated by commas, and the last field, Grado, has no separator after
            // it.
            String SeparadorArchivo = ",";

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    prcHerramientas.inicializarGeneracionArchivo(sModuloRpt, sNombreArchivo, bArchivoBase);

                    using (IDbCommand commandGeneral = Motor.CrearCommand(cnBD))
                    {
                        // Positional parameters: 0 is the period, compared as text with the record
                        // date rendered as yyyymm; 1 is a schema group that must contain the
                        // record's schema; 2 is the cost centre, used as a LIKE pattern as given;
                        // 3 and 4 give an inclusive city range. Origin 6 is excluded, and rows are
                        // ordered by novelty type, then surnames and names.
                        commandGeneral.CommandText =
                            " SELECT n.TipoDocumento, n.NumDocumento, n.Apellido1, "+
                            "        n.Apellido2, n.Nombre1, n.Nombre2, n.CodVinculacionTipo, "+
                            "        n.Recursos, n.TipoNovedad, n.ActoAdministrativoFecha, "+
                            "        n.ActoAdministrativoNumero, n.FechaIni, n.Reemplazo, "+
                            "        n.AAFechaReemplazo, n.AANumeroReemplazo, n.NumeroDias, "+
                            "        n.Grado"+
                            " FROM NovedadesFPM02_VRPP n "+
                            " WHERE TO_CHAR(n.Fecha,'yyyymm') = " + Motor.CrearParam(commandGeneral, "Periodo") +
                            " AND n.Origen NOT IN(6) "+ 
                            " AND n.CodCentroCosto LIKE " + Motor.CrearParam(commandGeneral, "CentroCosto") +
                            " AND n.CodCiudadUbicacionLaboral BETWEEN " + Motor.CrearParam(commandGeneral, "CiudadIni") + " AND " + Motor.CrearParam(commandGeneral,"CiudadFin")+
                            " AND EXISTS (  SELECT 'X' FROM EsquemaGrupoDet_TCL e WHERE e.CodEsquema = n.CodEsquema AND e.CodEsquemaGrupo = " + Motor.CrearParam(commandGeneral, "Esquemas") +" ) "+ 
                            " ORDER BY TipoNovedad,Apellido1,Apellido1,Apellido2,Nombre1,Nombre2";

                        Motor.ValorParam(commandGeneral, "Periodo",ResultadoParametro(0));
                        Motor.ValorParam(commandGeneral, "Esquemas", ResultadoParametro(1));
                        Motor.ValorParam(commandGeneral, "CentroCosto", ResultadoParametro(2));
                        Motor.ValorParam(commandGeneral, "CiudadIni", ResultadoParametro(3));
                        Motor.ValorParam(commandGeneral, "CiudadFin", ResultadoParametro(4));

                        using (IDataReader dr = commandGeneral.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // Progress is written on the first row and then on every 500th
                                // row: 1, 500, 1000, and so on.
                                decRegistro++;
                                if (decRegistro == 1 || decRegistro % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso,
                                                "En Proceso Detalle - Fila: " + decRegistro);

                                // Columns 9 and 13 may be null and then print empty; otherwise
                                // they are reformatted as dd/MM/yyyy.
                                if(!dr.IsDBNull(9))
                                    strFeActoAdmi = DateTime.Parse(dr.GetValue(9).ToString()).ToString("dd/MM/yyyy");
                                else
                                    strFeActoAdmi = "";

                                if(!dr.IsDBNull(13))
                                    strFeAAReemplazo = DateTime.Parse(dr.GetValue(13).ToString()).ToString("dd/MM/yyyy");
                                else
                                    strFeAAReemplazo = "";

                                sb.Clear();
                                sb.Append(dr.GetValue(0)?.ToString() + SeparadorArchivo);// n.TipoDocumento
                                sb.Append(dr.GetValue(1)?.ToString() + SeparadorArchivo);// n.NumDocumento
                                sb.Append(dr.GetValue(2).ToString().Trim() + SeparadorArchivo);// n.Apellido1
                                // The second surname and second name go through Nvl with an empty
                                // default and are trimmed like the first ones.
                                sb.Append(Funcion.Nvl(dr,3,"").ToString().Trim() + SeparadorArchivo);// n.Apellido2
                                sb.Append(dr.GetValue(4).ToString().Trim() + SeparadorArchivo);// n.Nombre1
                                sb.Append(Funcion.Nvl(dr,5,"").ToString().Trim() + SeparadorArchivo);// n.Nombre2
                                sb.Append(dr.GetValue(6)?.ToString() + SeparadorArchivo);// n.CodVinculacionTipo
                                sb.Append(dr.GetValue(7)?.ToString() + SeparadorArchivo);// n.Recursos
                                sb.Append(dr.GetValue(8)?.ToString() + SeparadorArchivo);// n.TipoNovedad
                                sb.Append(strFeActoAdmi + SeparadorArchivo);// n.ActoAdministrativoFecha
                                sb.Append(dr.GetValue(10)?.ToString() + SeparadorArchivo);//n.ActoAdministrativoNumero
                                // FechaIni is formatted without a null check, so an empty value
                                // throws, and the catch marks the request as Error.
                                sb.Append(DateTime.Parse(dr.GetValue(11).ToString()).ToString("dd/MM/yyyy") + SeparadorArchivo);// n.FechaIni
                                sb.Append(dr.GetValue(12)?.ToString() + SeparadorArchivo); // n.Reemplazo
                                sb.Append(strFeAAReemplazo + SeparadorArchivo);// n.AAFechaReemplazo
                                sb.Append(dr.GetValue(14)?.ToString() + SeparadorArchivo); // n.AANumeroReemplazo
                                sb.Append(dr.GetValue(15)?.ToString() + SeparadorArchivo);// n.NumeroDias
                                sb.Append(dr.GetValue(16));// n.Grado

                                // The replacement returns a builder that takes the place of sb for
                                // this line.
                                if (bCterEspeciales)
                                    sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                // GenerarNodoGuia receives the current reader row before the line
                                // is written.
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(sb, true, false, 0);
                            }
                        }

                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                        prcHerramientas.TerminarGeneracionArchivo();

                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");

                        // Inserted with the extension TXT, after the file has been finished.
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                }
            }
            catch (Exception e)
            {
                // Logs the exception, then stores its full text as the request's error state.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Escribe un mensaje de error en el archivo
        /// </summary>
        public void ErrorControlado(String Mensaje)
        {
            // Writes the message as one line, with the same EscribirLinea flags used for data
            // rows.
            StringBuilder sb = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(sb, true, false, 0);
        }

        /// <summary>
        /// Inicializa los parametros de la peticion
        /// </summary>
        public void Inicializar(String ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // Stores the request XML and flags, replaces the PeticionBD created in the constructor
            // and marks the request as started.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        #region ResultadoParametro

        /// <summary>
        /// Same lookup as in the payroll report: it reparses the XML and picks the zero-based
        /// iIndex-th Param. It returns a DateTime for type F in year/month/day form, and the Valor
        /// text otherwise.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal decCod;
            object valPar;

            XmlDocument document = new XmlDocument();
            document.LoadXml(sParamXML);
            XmlNode peticion = document.GetElementsByTagName("PeticionReporte")[0];

            XmlNode parametro = peticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            decCod = decimal.Parse(parametro.SelectSingleNode("Cod").InnerText);
            if (parametro.SelectSingleNode("TipoDato").InnerText.ToString() == "F")
                valPar = DateTime.ParseExact(parametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                valPar = parametro.SelectSingleNode("Valor").InnerText.ToString();
            return valPar;
        }

        #endregion
    }



 
}
