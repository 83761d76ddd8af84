/*
 * Writes a semicolon-separated flat file for a payroll liquidation, with one line per employee row
 * returned by a query, and records the request's progress as it goes. Inicializar has to run
 * first, because it stores the parameter XML, the request code and the two flags that Ejecutar and
 * ResultadoParametro read. Ejecutar opens a connection and starts the file through
 * prcHerramientas. It binds query values taken by position from the XML, builds and writes one
 * line per row, finishes the file, stores it as TXT and marks the request finished. Any exception
 * instead marks the request as failed with the exception text.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Text;
using System.Xml;
using System.Data;

namespace EvbeLio.Rpt.CL
{
    public class BancoBancafeArchivo2 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Report helper that holds the file being generated. Ejecutar calls it in the order
        /// inicializarGeneracionArchivo, then GenerarNodoGuia and EscribirLinea per row, then
        /// TerminarGeneracionArchivo and InsertarArchivoPlano.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field so the finally block in Ejecutar can still reach the connection and
        /// close it if it is open.
        /// </summary>
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        /// <summary>
        /// Request code set by Inicializar; every status change in Inicializar and Ejecutar is
        /// recorded against it.
        /// </summary>
        long CodPeticion;
        UtilHG Funcion = new UtilHG();
        /// <summary>
        /// Set by Inicializar; when true, each finished line goes through
        /// ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Set by Inicializar and handed both to inicializarGeneracionArchivo and to
        /// InsertarArchivoPlano.
        /// </summary>
        bool bArchivoBase;
        /// <summary>
        /// Parameter XML stored by Inicializar and parsed again on every ResultadoParametro call.
        /// </summary>
        String sParamXML = "";
        UtilRptBD Util;


        /// <summary>
        /// The helpers are built on the same Motor as the base class; bdPeticion is replaced again
        /// in Inicializar.
        /// </summary>
        public BancoBancafeArchivo2(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Util = new UtilRptBD(Motor);
        }


        #region [IArchivosPLanos]
        /// <summary>
        /// The argument is ignored; the call just runs the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(Object o)
            {
                Ejecutar();
            }

        public void Ejecutar()
        {
            // vstrNombre is also the first field of every line, so each line starts with this
            // name.
            String vstrNombre = "BancoBancafeArchivo";
            String vstrCTD = "BancoBancafeArchivo";
            // Field separator. It goes after every field except the last date, so a line never
            // ends in a separator.
            String sep = ";";
            String fec_ini="" ;
            String fec_fin = "";

            StringBuilder vstrLinea;
            // Counts the rows read; it is used only in the per-row status text.
            Decimal iFilas=0;

            try
            {

                // Cambia la Petición a [En Proceso]
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
                // Assigning the field inside the using lets the finally block see the same
                // connection.
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // Runs before the query and before any EscribirLinea call, so an empty result
                    // still ends with a finished file that has no lines.
                    prcHerramientas.inicializarGeneracionArchivo(vstrNombre, vstrCTD, bArchivoBase);
                    using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                    {
                        // Cambia la Petición a [En Proceso]
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");
                        //Insertar Detalle
                        cmd.CommandText = "Select e.CodEmpleado, e.NumDocumento, e.CodTipoDocumento, ev.Empleado, "
                            + "lb.CodBanco, lb.TipoCuenta, lb.NumCuenta, s.SumaIngresos, s.SumaEgresos "
                            + "From Empleado_TPP e, Empleado_VIPP ev, Vinculacion_TPP v, VinculacionDet_TPP vd, LiquidacionBase_TCL lb, "
                            + "SumaIngresosEgresos_VICL s, Banco_TH b Where vd.NumVinculacion=lb.NumVinculacion "
                            + "And vd.VinculacionDet=lb.VinculacionDet And v.NumVinculacion=lb.NumVinculacion "
                            + "And e.CodEmpleado=v.CodEmpleado And ev.CodEmpleado=e.CodEmpleado "
                            + "And s.CodNomina=lb.CodNomina And s.NumVinculacion=lb.NumVinculacion And b.CodBanco=lb.CodBanco "
                            + "And lb.CodNomina=" + Motor.CrearParam(cmd, "Liquidacion")
                            + " And Exists( "
                            + " Select 'X' From EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp,BancoGrupoDet_TCL bg "
                            + " Where eg.CodEsquema=vd.CodEsquema And gp.CodProcedencia=s.CodProcedencia And bg.CodBanco=lb.CodBanco " 
                            + " And eg.CodEsquemaGrupo="+Motor.CrearParam(cmd, "Esquemas") 
                            + " And gp.CodGrupoProcedencia="+Motor.CrearParam(cmd, "Procedencias")
                            + " And bg.CodBancoGrupo="+Motor.CrearParam(cmd, "BancoGrupo") + " )";

                        // Values are taken by position from the Params list: 0 the liquidation
                        // code, 1 the scheme group, 2 the origin group and 4 the bank group, while
                        // position 3 is bound under CentroCosto.
                        Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(1));
                        Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(2));
                        Motor.ValorParam(cmd, "CentroCosto", ResultadoParametro(3));
                        Motor.ValorParam(cmd, "BancoGrupo", ResultadoParametro(4));

                        using (IDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // Status is written once per row, so a result of 500 rows makes
                                // 500 status updates before the file is closed.
                                iFilas += 1;
                                // Cambia la Petición a [En Proceso]
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iFilas.ToString());

                                // The dates are reformatted only when they validate. Otherwise
                                // fec_ini and fec_fin stay empty for this row.
                                fec_ini = "";
                                fec_fin = "";
                                if (Validar.EsFecha(dr.GetValue(17).ToString()))
                                    fec_ini=DateTime.Parse(dr.GetValue(17).ToString()).ToString("dd-MM-yyyy");
                                if(Validar.EsFecha(dr.GetValue(18).ToString()))
                                    fec_fin=DateTime.Parse(dr.GetValue(18).ToString()).ToString("dd-MM-yyyy");
                                // A new builder is made for each row.
                                // ReemplazarCaracteresEspeciales may hand back a different
                                // builder, and that one is what gets written.
                                vstrLinea = new StringBuilder();
                                vstrLinea.Append(vstrNombre + sep);
                                // Generation date in the current culture's short date format, not
                                // a value from the row.
                                vstrLinea.Append(DateTime.Now.ToShortDateString() + sep);
                                vstrLinea.Append(Util.AliasNumero("CESFIDTIPODOC", dr.GetValue(0).ToString()) + sep);
                                vstrLinea.Append(dr.GetValue(1) + sep);
                                // Joining with a space and then trimming the whole avoids a stray
                                // space when one part is empty: " ANA " and "" give "ANA".
                                vstrLinea.Append((dr.GetValue(2).ToString().Trim() + " " + dr.GetValue(3).ToString().Trim()).Trim() + sep);
                                vstrLinea.Append((dr.GetValue(4).ToString().Trim()+" "+ dr.GetValue(5).ToString().Trim()).Trim() + sep);
                                vstrLinea.Append(Util.AliasNumero("CESFIDVINCTIPO", dr.GetValue(6).ToString()) + sep);
                                vstrLinea.Append(Util.AliasNumero("CESFIDAREA", dr.GetValue(7).ToString()) + sep);
                                vstrLinea.Append(dr.GetValue(8) + sep);
                                vstrLinea.Append(Funcion.Substr(dr.GetValue(9).ToString(),-3) + sep);
                                vstrLinea.Append(dr.GetValue(10) + sep);
                                vstrLinea.Append(dr.GetValue(11) + sep);
                                vstrLinea.Append(dr.GetValue(12) + sep);
                                // Only the year of column 13 is kept. A value that DateTime.Parse
                                // can't read throws, and the request ends in Error.
                                vstrLinea.Append(DateTime.Parse(dr.GetValue(13).ToString()).ToString("yyyy") + sep);
                                vstrLinea.Append(dr.GetValue(14) + sep);
                                vstrLinea.Append(dr.GetValue(15) + sep);
                                vstrLinea.Append(dr.GetValue(16) + sep);
                                vstrLinea.Append(fec_ini + sep);
                                vstrLinea.Append(fec_fin);
                                if (bCterEspeciales)
                                    vstrLinea = prcHerramientas.ReemplazarCaracteresEspeciales(vstrLinea);
                                // The row is handed to GenerarNodoGuia before its line is written.
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(vstrLinea);

                            }
                        }
                    }

                    // Runs after the reader and command are disposed, whether or not the query
                    // returned rows.
                    prcHerramientas.TerminarGeneracionArchivo();
                    //Insertar o terminar la generacion de un reporte plano..
                    String pCTD = "TXT";
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, pCTD, null);

                    // Cambia la Petición a [Listo]
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception e)
            {                
                // The exception is not rethrown, so callers learn of it only through the request's
                // Error state. Its text comes from e.ToString() and includes the stack trace.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Stores what Ejecutar and ResultadoParametro need, creates a fresh PeticionBD and marks
        /// the request in process, so it must run before Ejecutar.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, Boolean CterEspeciales, Boolean ArchivoBase)
        {
            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            // Cambia la Petición a [En Proceso]
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        #endregion

        /// <summary>
        /// Reparses sParamXML on each call and takes the zero-based iIndex-th Param under Params in
        /// the first PeticionReporte element. TipoDato "F" gives a DateTime read exactly as
        /// yyyy/MM/dd; any other type gives the Valor text as a string. An index past the last
        /// Param yields a null node and a NullReferenceException, and a Cod that is not a decimal
        /// number makes decimal.Parse throw.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCodParametroR;
            object returnValue;
            string tipo;
            
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(sParamXML);

            XmlNode paramsR = xmlDoc.GetElementsByTagName("PeticionReporte").Item(0);
            XmlNode param = paramsR.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            iCodParametroR = decimal.Parse(param.SelectSingleNode("Cod").InnerText);

            tipo = param.SelectSingleNode("TipoDato").InnerText.ToString();
            if (tipo == "F")
                returnValue = DateTime.ParseExact(param.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                returnValue = param.SelectSingleNode("Valor").InnerText.ToString();

            return returnValue;
        }

    }
}
