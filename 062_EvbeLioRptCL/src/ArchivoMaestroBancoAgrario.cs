/*
 * Builds a fixed-width text file of net pay per employee account for one payroll run, taking its
 * request parameters from the XML passed to Inicializar. Inicializar must run first: it stores the
 * XML, the request code and two flags, and marks the request as in process. Ejecutar opens a
 * connection, starts the output through HerramientasReportes and runs one grouped query, writing
 * one line per row. It then stores the finished file for the request and marks the request
 * finished. Any exception is logged and recorded as the request's error state rather than
 * propagated, and ResultadoParametro reads one parameter by position on each call.
 */
using System;
using System.Text;
using System.Data;

using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;


namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos; Motor comes from BaseBD and supplies every connection, command,
    /// SQL helper and configuration read used here.
    /// </summary>
    public class ArchivoMaestroBancoAgrario : BaseBD, IArchivosPLanos
    {
        #region ---Variables---

        /// <summary>
        /// Owns the output file: starts it, writes lines, finishes it and stores it for the
        /// request.
        /// </summary>
        HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        /// <summary>
        /// Updates the state and progress text of the request identified by CodPeticion.
        /// </summary>
        PeticionBD bdPeticion;
        private EVROLIN.HG.Comun.UtilHG Funcion;

        /// <summary>
        /// Raw request XML set by Inicializar; ResultadoParametro parses it again on every call.
        /// </summary>
        string sParamXML = "";
        long CodPeticion;
        /// <summary>
        /// When true, each line is passed through ReemplazarCaracteresEspeciales before it is
        /// written.
        /// </summary>
        bool bCterEspeciales;        
        /// <summary>
        /// Passed to both the file start and the file insert so the two calls agree.
        /// </summary>
        bool bArchivoBase;        

        UtilRptBD Util;

        #endregion ---Variables---


        #region Constructoress

        public ArchivoMaestroBancoAgrario(Motor MotorBD)
            : base(MotorBD)
        {            
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        #endregion


        #region Metodos Publicos

        /// <summary>
        /// Does the same work as Ejecutar(); the argument is ignored, so this overload fits a
        /// single-object callback signature.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string NombrePlantilla = "ArchivoMaestroBancoAgrario";
            string sNombreReporte = "ArchivoMaestroBancoAgrario";

            StringBuilder sDatos = new StringBuilder();
            int iNumRegistros = 0;
            string Cus = "";
            decimal m_valor = 0;

            //Abrir conexion. openfileoutput. abrir objetos


            try
            {
                // The connection is held in the cnBD field so the finally block can check and
                // close it.
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    //InicioGeneracion

                    prcHerramientas.inicializarGeneracionArchivo(NombrePlantilla, sNombreReporte, bArchivoBase);


                    //Solicitar Archivo-- --Maestro                

                    IDbCommand cmdArchivo;
                    IDataReader drArchivo;
                    using (cmdArchivo = this.Motor.CrearCommand())
                    {
                        // Groups by document, names, account type, account number and bank code,
                        // so each row carries the summed income and summed expenses of one
                        // employee account in the payroll run. Only bank information flagged
                        // CuentaNomina = 1 is joined, and the cost center matches as a prefix
                        // through LIKE with a trailing %. SELECT positions 0 to 10 are the indexes
                        // the loop reads.
                        cmdArchivo.CommandText = " SELECT " +
                            "   " + Motor.Sql.Owner() + "AliasNumero_FRTH('AGRARIOTIPODOC',Emp.CodTipoDocumento) AS TipoDocumento, " +
                            "   Emp.NUMDOCUMENTO, " +
                            "   Emp.Apellido1, " +
                            "   Emp.Apellido2, " +
                            "   Emp.Nombre1, " +
                            "   Emp.Nombre2, " +
                            "   " + Motor.Sql.Owner() + "AliasNumero_FRTH('BANAGRATIPOCUEN',LBa.Tipocuenta) AS TipoCuenta, " +
                            "   LBa.NumCuenta, " +
                            "   Sum(SIE.SumaIngresos), " +
                            "   Sum(SIE.SumaEgresos), " +
                            "   Ban.codsuperbancaria " +
                            " FROM  " +
                            "   Empleado_TPP Emp, " +
                            "   LiquidacionBase_TCL LBa " +
                            "INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION=LBa.NUMVINCULACION AND VD.VINCULACIONDET = LBa.VINCULACIONDET, " +
                            "   Banco_TH Ban, " +
                            "   SumaIngresosEgresos_VICL SIE,  " +
                            "   EsquemaGrupoDet_TCL EGD,  " +
                            "   GrupoProcedenciaDet_TCL GPD,  " +
                            "   BANCOGRUPODET_TCL BGD,  " +
                            "   InformacionBancaria_TPP i " +
                            " WHERE" +
                            "    BGD.CodBanco  = Ban.CodBanco " +
                            " AND LBa.CodNomina = SIE.CodNomina  " +
                            " AND LBa.NumVinculacion = SIE.NumVinculacion " +
                            " AND Emp.CodEmpleado          = SIE.CodEmpleado  " +

                            " AND Ban.CodBanco            = LBa.CodBanco  " +
                            " AND EGD.CodEsquema           = SIE.CodEsquema  " +
                            " AND GPD.CodProcedencia       = SIE.CodProcedencia  " +
                            " AND i.CodEmpleado            = Emp.CodEmpleado    AND i.CuentaNomina = 1  " +
                            " And EGD.CodEsquemaGrupo ="+Motor.CrearParam(cmdArchivo, "Esquemas")+"  " +
                            " And GPD.CodGrupoProcedencia ="+Motor.CrearParam(cmdArchivo, "Procedencias")+" " +
                            " And SIE.CodNomina ="+Motor.CrearParam(cmdArchivo, "Liquidacion")+" AND BGD.CodBancoGrupo ="+Motor.CrearParam(cmdArchivo, "GrupoBanco")+" " +
                            " And vd.CodCentroCosto like CONCAT("+Motor.CrearParam(cmdArchivo, "CentroCosto")+",'%')" +
                            "   GROUP BY " +
                            "   Emp.CodTipoDocumento, " +
                            "   Emp.NUMDOCUMENTO, " +
                            "   Emp.Apellido1, " +
                            "   Emp.Apellido2, " +
                            "   Emp.Nombre1, " +
                            "   Emp.Nombre2, " +
                            "   LBa.Tipocuenta, " +
                            "   LBa.NumCuenta, " +
                            "   Ban.codsuperbancaria ";
                            // Parameter positions in the request XML: 0 payroll run, 1 bank group,
                            // 2 scheme group, 3 origin group, 4 cost center prefix.
                            Motor.ValorParam(cmdArchivo, "Esquemas", ResultadoParametro(2));
                            Motor.ValorParam(cmdArchivo, "Procedencias", ResultadoParametro(3));
                            Motor.ValorParam(cmdArchivo, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(cmdArchivo, "GrupoBanco", ResultadoParametro(1));
                            Motor.ValorParam(cmdArchivo, "CentroCosto", ResultadoParametro(4) );

                        cmdArchivo.Connection = cnBD;


                        using (drArchivo = cmdArchivo.ExecuteReader())
                        {
                            // Built once per run from configuration entries 6107 and 6106 joined
                            // by a hyphen, and appended to every line.
                            string sCUS = Motor.LeerConfiguracion(6107, "") + "-" + Motor.LeerConfiguracion(6106, "");

                            while (drArchivo.Read() )
                            {
                                iNumRegistros++;
                                // Progress is reported on rows 1, 500, 1000 and so on, which
                                // limits status writes on large runs.
                                if (iNumRegistros == 1 || (iNumRegistros % 500) == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, ("En Proceso Detalle - Fila: " + iNumRegistros));
                                // The builder is reused for every row, so it must be emptied
                                // first.
                                sDatos.Clear();

                                // Net value is summed income minus summed expenses, e.g.
                                // 1500000.50 - 200000.25 = 1300000.25; both sums are parsed from
                                // their text form under the current culture.
                                m_valor = decimal.Parse(drArchivo.GetValue(8).ToString()) - decimal.Parse(drArchivo.GetValue(9).ToString());
                                // Line layout: bank code (width 4, '0' fill), document (15),
                                // document type (1), account number (17), account type (1), full
                                // name (30), net value (15, '0' fill), then the sCUS text (42).
                                sDatos.Append(Funcion.LPad(drArchivo.GetValue(10).ToString(), 4, '0'));
                                sDatos.Append(Funcion.LPad(drArchivo.GetValue(1).ToString(), 15, ' '));
                                sDatos.Append(Funcion.LPad(drArchivo.GetValue(0).ToString(), 1, '0'));
                                sDatos.Append(Funcion.LPad(drArchivo.GetValue(7).ToString(), 17, ' '));
                                sDatos.Append(Funcion.LPad(drArchivo.GetValue(6).ToString(), 1, '0'));

                                // The name is built as first name, second name, first surname,
                                // second surname, each trimmed and joined by one space, so an
                                // empty part leaves a double space.
                                Cus = drArchivo.GetValue(4).ToString().Trim() + " " + drArchivo.GetValue(5).ToString().Trim() + " " + drArchivo.GetValue(2).ToString().Trim() + " " + drArchivo.GetValue(3).ToString().Trim();
                                sDatos.Append(Funcion.RPad(Cus, 30, ' '));

                                // F2 always gives two decimals, and the comma is replaced so a dot
                                // separator comes out even under comma cultures: 1300000.25
                                // becomes 000001300000.25 at width 15.
                                sDatos.Append(Funcion.LPad(m_valor.ToString("F2").Replace(",", "."), 15, '0'));
                                sDatos.Append(Funcion.RPad(sCUS, 42, ' '));


                                // The returned builder replaces sDatos and is cleared again on the
                                // next row.
                                if (bCterEspeciales)
                                    sDatos = prcHerramientas.ReemplazarCaracteresEspeciales(sDatos);

                                // Receives the reader positioned on the current row, so it has to
                                // run before the next Read moves it.
                                prcHerramientas.GenerarNodoGuia(drArchivo);
                                // Every line is written with the third argument false and a
                                // counter of 0; the return value is not kept.
                                prcHerramientas.EscribirLinea(sDatos, true, false, 0);

                            }
                        }
                    }


                    //Termina impresion y cierre de archivo CTER
                    prcHerramientas.TerminarGeneracionArchivo();
                    // Stores the file as TXT for the request, after TerminarGeneracionArchivo has
                    // run.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
               

                    // Reached only when every step above completed without an exception.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }

            }
            catch (Exception exc)
            {
                //Error al momento de exportar tabla
                EVROLIN.HG.Comun.UtilHG.EventoCatch(exc);
                // The full exception text, stack trace included, becomes the request's error
                // message.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, exc.ToString());

            }


            finally
            {
                // A no-op when the connection was never created or is already closed.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }



        }


        /// <summary>
        /// Must be called before Ejecutar; it is the only place that sets sParamXML, CodPeticion
        /// and the two flags that Ejecutar reads.
        /// </summary>
        public void Inicializar(String ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
           

            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;

            // A new PeticionBD replaces the one created in the constructor before the first state
            // change.
            bdPeticion = new PeticionBD(Motor);            
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        #endregion ---------


        /// <summary>
        /// Obtiene el resultado del parametro
        /// </summary>
        /// <param name="iIndex">Index del Parametro</param>
        private Object ResultadoParametro(int iIndex)
        {

            System.Xml.XmlDocument oXMLParam = new System.Xml.XmlDocument();
            // The whole XML is parsed on every call; Ejecutar makes five calls.
            oXMLParam.LoadXml(sParamXML);

            System.Xml.XmlNode oParams = oXMLParam.GetElementsByTagName("PeticionReporte")[0];
            // iIndex is a zero-based position among the Param children of Params, under the first
            // PeticionReporte element. A position past the last Param yields null, and the next
            // line then throws.
            System.Xml.XmlNode oParam = oParams.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            decimal iCod = decimal.Parse(oParam.SelectSingleNode("Cod").InnerText);
            Object vValor;
            string sTipoD = oParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // TipoDato F returns a DateTime parsed strictly in the yyyy/MM/dd format; any other
            // type returns the Valor text as a string.
            if (sTipoD == "F")
                vValor = DateTime.ParseExact(oParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                vValor = oParam.SelectSingleNode("Valor").InnerText.ToString();

            return vValor;
        }

        
    }
}
