/*
 * Builds a Colmena payroll payment file with one line per employee account, with the fields
 * already formatted by the SQL query. Inicializar must run first to store the request XML and
 * request code. Ejecutar opens the connection, starts the file through HerramientasReportes and
 * runs the query with request parameters 0 to 4. It writes each row in one of two layouts chosen
 * by parameter 5. Only detail lines are written, and status is recorded only at the end, as
 * Terminado or as Error with the exception text.
 */
#region

using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System.Data;
using System.Text;
using EVROLIN.HG.Comun;

#endregion

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Same Inicializar-then-Ejecutar contract as the CitiBank file, with the engine supplied
    /// through BaseBD.
    /// </summary>
    public class BancoColmenaArchivo : BaseBD, IArchivosPLanos
    {
        #region Campos

        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        private ReporteBD bdReporte;
        private PeticionBD bdPeticion;
        private long CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;
        private string sParamXML = "";

        #endregion

        #region Constructor

        public BancoColmenaArchivo(Motor MotorBD)
            : base(MotorBD)
        {
            this.prcHerramientas = new HerramientasReportes(Motor);
            this.bdPeticion = new PeticionBD(Motor);
        }

        #endregion

        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            const string globalArchivo = "BancoColmenaArchivo";
            const string globalCarpeta = "BancoColmena";

            // One builder is reused for all rows and cleared at the start of each row.
            StringBuilder sbLinea = new StringBuilder();
            IDbCommand dbCommand;
            IDataReader rdEmpleado;
            // Layout selector read from parameter 5; a value other than 1 or 2 leaves sbLinea
            // empty when it reaches EscribirLinea.
            int iTipoArchivo = 0;

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    prcHerramientas.inicializarGeneracionArchivo(globalArchivo, globalCarpeta, bArchivoBase);

                    iTipoArchivo = int.Parse(ResultadoParametro(5).ToString());
                    // The command is created without a connection; Connection is assigned just
                    // before the reader is opened.
                    using (dbCommand = Motor.CrearCommand())
                    {

                        // The SQL formats the amounts, padding and names, so the C# side only
                        // concatenates columns. The net value is TRUNC(income − deductions),
                        // zero-padded to 12, so 1500000.75 gives 000001500000 for Valor. ValorE2
                        // appends 00 before padding, giving 000150000000. Cuenta echoes the bound
                        // company account and is referenced again in WHERE through NombreParam.
                        // Grouping by account, document, name and bank code yields one row per
                        // employee account.
                        dbCommand.CommandText = " Select " +
                                "'6' as TipoReg, " +
                                "'32' as CodTransaccion, " +
                                "LPAD(TRUNC(Sum(SIE.SumaIngresos-SIE.SumaEgresos)),12,0) as Valor, " +
                                "RPAD(LBa.NumCuenta,17) as CuentaEmpleado, " +
                                Motor.CrearParam(dbCommand, "Cuenta") + " as Cuenta, " +
                                "lPAD(TRIM(emp.NumDocumento),15,'0') as NumDocumento, " +
                                "rpad(trim(Emp.Apellido1)||' '||trim(Emp.Apellido2)||' '||trim(Emp.Nombre1)||' '||trim(Nombre2),22) as Empleado, " +
                                "'  ' as Validacion, " +
                                "LPAD(' ',80) as Filler, " +
                                "LPAD(TRUNC(Sum(SIE.SumaIngresos-SIE.SumaEgresos))||'00',12,0) as ValorE2, " +
                                "RPAD(TRIM(emp.NumDocumento),15) as NumDocumentoE2, " +
                                "lpad(nvl(Ban.CodBancoCajaSocial,0),9,'0') CodBanco " +
                                "From " +
                                "	   Empleado_TPP Emp, " +
                                "      LiquidacionBase_TCL LBa, " +
                                "      Banco_TH Ban, " +
                                "      SumaIngresosEgresos_VICL SIE, " +
                                "      EsquemaGrupoDet_TCL EGD, " +
                                "      GrupoProcedenciaDet_TCL GPD, " +
                                "      Empresa_TPP Epr, " +
                                "      BancosEmpresa_TCL BEm " +
                                "Where " +
                                "      LBa.CodNomina = SIE.CodNomina And " +
                                "      LBa.NumVinculacion = SIE.NumVinculacion And " +
                                "      Emp.CodEmpleado = SIE.CodEmpleado And " +
                                "      Ban.CodBanco = LBa.CodBanco And " +
                                "      EGD.CodEsquema = SIE.CodEsquema And " +
                                "      GPD.CodProcedencia = SIE.CodProcedencia And " +
                                "      EGD.CodEsquemaGrupo =" + Motor.CrearParam(dbCommand, "Esquemas") + " And " +
                                "      GPD.CodGrupoProcedencia =" + Motor.CrearParam(dbCommand, "Procedencias") + " And " +
                                "      SIE.CodNomina =" + Motor.CrearParam(dbCommand, "Liquidacion") + " And " +
                                "      Ban.CodBanco =" + Motor.CrearParam(dbCommand, "Banco") + " And " +
                                "      Epr.CodEmpresa = BEm.CodEmpresa And " +
                                "      bem.codbanco=ban.codbanco And " +
                                "      BEm.Cuenta =" + Motor.NombreParam("Cuenta") + " Group by " +
                                "      LBa.NumCuenta, " +
                                "      emp.NumDocumento, " +
                                "      trim(Emp.Apellido1)||' '||trim(Emp.Apellido2)||' '||trim(Emp.Nombre1)||' '||trim(Nombre2), " +
                                "      Ban.CodBancoCajaSocial";

                        // Parameter positions: 3 scheme group, 4 procedence group, 0 settlement, 1
                        // bank, 2 company account.
                        Motor.ValorParam(dbCommand, "Esquemas", ResultadoParametro(3));
                        Motor.ValorParam(dbCommand, "Procedencias", ResultadoParametro(4));
                        Motor.ValorParam(dbCommand, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(dbCommand, "Banco", ResultadoParametro(1));
                        Motor.ValorParam(dbCommand, "Cuenta", ResultadoParametro(2));

                        dbCommand.Connection = cnBD;

                        // ******* Procesamiento Archivo
                        using (rdEmpleado = dbCommand.ExecuteReader())
                        {
                            while (rdEmpleado.Read())
                            {
                                sbLinea.Remove(0, sbLinea.Length);

                                // Layout 1 uses the value without appended cents, the company
                                // account, the zero-padded document, a two-space validation field
                                // and an 80-blank filler.
                                if (iTipoArchivo == 1)
                                {
                                    sbLinea.Append(rdEmpleado["TipoReg"]);							//TipoReg
                                    sbLinea.Append(rdEmpleado["CodTransaccion"]);					//CodTransaccion
                                    sbLinea.Append(rdEmpleado["Valor"]);							//Valor
                                    sbLinea.Append(rdEmpleado["CuentaEmpleado"]);					//CuentaEmpleado
                                    sbLinea.Append(rdEmpleado["Cuenta"]);							//Cuenta
                                    sbLinea.Append(rdEmpleado["NumDocumento"]);						//NumDocumento
                                    sbLinea.Append(rdEmpleado["Empleado"]);							//Empleado
                                    sbLinea.Append(rdEmpleado["Validacion"]);						//Validacion
                                    sbLinea.Append(rdEmpleado["Filler"]);							//Filler
                                }

                                // Layout 2 uses the value with 00 appended, the bank code in the
                                // account slot, the space-padded document, V as validation and
                                // PAGO NOMINA padded to 80.
                                if (iTipoArchivo == 2)
                                {
                                    sbLinea.Append(rdEmpleado["TipoReg"]);							//TipoReg
                                    sbLinea.Append(rdEmpleado["CodTransaccion"]);					//CodTransaccion
                                    sbLinea.Append(rdEmpleado["ValorE2"]);							//Valor
                                    sbLinea.Append(rdEmpleado["CuentaEmpleado"]);					//CuentaEmpleado
                                    sbLinea.Append(rdEmpleado["CodBanco"]);							//Cuenta
                                    sbLinea.Append(rdEmpleado["NumDocumentoE2"]);					//NumDocumento
                                    sbLinea.Append(rdEmpleado["Empleado"]);							//Empleado
                                    sbLinea.Append("V ");											//Validacion
                                    sbLinea.Append("PAGO NOMINA".PadRight(80, ' '));				    //Filler
                                }
                                // The replacement returns a builder that becomes sbLinea; it is
                                // cleared in turn at the next row.
                                if (this.bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                // Receives the reader on the current row before EscribirLinea
                                // writes the line.
                                prcHerramientas.GenerarNodoGuia(rdEmpleado);
                                prcHerramientas.EscribirLinea(sbLinea, true, false, 0);

                            }
                        }

                    }

                    // Runs after the reader and command are disposed; the file must be finished
                    // before InsertarArchivoPlano stores it as TXT for the request.
                    prcHerramientas.TerminarGeneracionArchivo();

                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

                }
            }
            catch (Exception ex)
            {
                // The exception is logged and its text becomes the Error status; it is not
                // rethrown.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection only if it is still open after the using block.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }
        /// <summary>
        /// Call this before Ejecutar: it keeps the request XML, request code and flags, replaces
        /// the status writer and records Iniciando.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;
            this.bdPeticion = new PeticionBD(this.Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// Loads the stored XML again on each call and picks the Param at the zero-based position
        /// under the first PeticionReporte's Params. A TipoDato of F returns a DateTime parsed as
        /// yyyy/MM/dd, and any other type returns the Valor text. A position past the list yields a
        /// null node, so the next lookup throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object sValor;
            string sTipoDato;
            var docParametrosXML = new System.Xml.XmlDocument();
            docParametrosXML.LoadXml(sParamXML);
            System.Xml.XmlNode nodoParametrosDefRpt = docParametrosXML.GetElementsByTagName("PeticionReporte")[0];
            System.Xml.XmlNode nodoParametroDef = nodoParametrosDefRpt.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            iCod = decimal.Parse(nodoParametroDef.SelectSingleNode("Cod").InnerText);
            sTipoDato = nodoParametroDef.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipoDato == "F")
                sValor = DateTime.ParseExact(nodoParametroDef.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else sValor = nodoParametroDef.SelectSingleNode("Valor").InnerText.ToString();
            return sValor;
        }
    }
}
