/*
 * Builds a fixed-width payment text file for a payroll run and records it against a request.
 * Inicializar stores the XML parameters, request code and flags. Ejecutar then reads the run,
 * schema group, origin group and date from that XML. It writes a "01" header, one "02" detail line
 * per row of a grouped sum query, and a "09" totals line through HerramientasReportes, then stores
 * the file and moves the request to Terminado or Error. Detalle accumulates NumEmpleados and
 * ValorSum, and Totales prints them, so the three writers must run in that order.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Data;
using System.Text;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    public class ArchivoPagoEnergia : BaseBD, IArchivosPLanos
    {
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Holds whichever connection was opened last. Ejecutar assigns it, then Detalle replaces
        /// it with its own connection, so the finally block in Ejecutar checks the Detalle
        /// connection.
        /// </summary>
        private IDbConnection cnBD;
        private StringBuilder sbLinea;
        private string sParamXML = "";
        private PeticionBD bdPeticion;
        private long CodPeticion;
        private bool bCterEspeciales;
        /// <summary>
        /// Passed to both inicializarGeneracionArchivo and InsertarArchivoPlano, so Inicializar
        /// must set it before Ejecutar runs.
        /// </summary>
        private bool bArchivoBase;

        public string FechaPagoF { get; set; }
        public string CodCuenta { get; set; }
        public string Liquidacion { get; set; }

        public decimal Procedencias { get; set; }
        public decimal Esquemas { get; set; }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private decimal _NumEmpleados = 0;
        /// <summary>
        /// Count of detail rows written, printed by Totales; nothing here resets it, so it starts
        /// at zero only on a new instance.
        /// </summary>
        public decimal NumEmpleados
        {
            get
            {
                return this._NumEmpleados;
            }
            set
            {
                this._NumEmpleados = value;
            }
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private decimal _ValorSum = 0;
        /// <summary>
        /// Running total of the summed values of the detail rows, read by Totales; like
        /// NumEmpleados it is only ever added to.
        /// </summary>
        public decimal ValorSum
        {
            get
            {
                return this._ValorSum;
            }
            set
            {
                this._ValorSum = value;
            }
        }

        private UtilHG Funcion;

        public ArchivoPagoEnergia(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
        }

        /// <summary>
        /// Matches a one-argument callback signature; the argument is ignored.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {

            // Parameters are read by position: 0 is the payroll run, 1 the schema group, 2 the
            // origin group and 3 the payment date. These reads sit outside the try, so bad XML or
            // a non-numeric group throws to the caller without moving the request to Error.
            Liquidacion = ResultadoParametro(0).ToString();
            Esquemas = Decimal.Parse(ResultadoParametro(1).ToString());
            Procedencias = Decimal.Parse(ResultadoParametro(2).ToString());

            // Index 3 comes back as a DateTime when its TipoDato is "F". It is turned into text,
            // parsed again and shifted back one day, so the header carries the day before the
            // supplied date as eight digits.
            DateTime FechaPago = DateTime.Parse(ResultadoParametro(3).ToString()).AddDays(-1);
            FechaPagoF = FechaPago.ToString("yyyyMMdd");


            // The account code for the header comes from configuration entry 6563, with an empty
            // default.
            CodCuenta = Motor.LeerConfiguracion(6563, "");
            string scmd = string.Empty;

            try
            {

                // The writers do not use the connection opened here, because Detalle opens its
                // own.
                using (IDbConnection cn = this.cnBD = this.Motor.CrearConnection())
                {
                    prcHerramientas.inicializarGeneracionArchivo("ArchivoPagoEnergia", "ArchivoPagoEnergia", bArchivoBase, Encoding.UTF8);
                    cnBD.Open();

                    // Order matters: Detalle fills NumEmpleados and ValorSum, which Totales
                    // prints.
                    this.Encabezado();
                    this.Detalle(this.Liquidacion, this.Esquemas, this.Procedencias);
                    this.Totales();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();

                    //insertar Archivo
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    // TerminarGeneracionArchivo closes the file before it is inserted under the
                    // request code with a "txt" extension.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "txt", null);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception e)
            {
                // Any failure inside the try, including in the query or the file insert, is logged
                // and stored as the request's Error state with the full exception text.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                if (this.cnBD != null && this.cnBD.State == ConnectionState.Open)
                    this.cnBD.Close();

            }
        }

        /// <summary>
        /// Must run before Ejecutar: it stores the XML read by ResultadoParametro and the request
        /// code and flags used by every state change and file call.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Replaces the helper made in the constructor and marks the request as started.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        private void Detalle(string Liquidacion, decimal EsquemaGrupo, decimal GrupoProcedencia)
        {
            IDbCommand cmd;
            IDataReader dr;
            int Registro = 0;
            // Contador starts at 1 and is incremented before use, so the first detail line carries
            // sequence 2 and the n-th carries n+1.
            int Contador = 1;
            using (IDbConnection cn = cnBD = this.Motor.CrearConnection())
            {
                cnBD.Open();

                using (IDbCommand cmdObj = cmd = this.Motor.CrearCommand(cnBD))
                {
                    // Sums L.VALOR per E.VAR and employee for the given payroll run. Rows are
                    // limited to concepts in the ENERCONCEP collection, to dates between the
                    // energy record's liquidation date and the payroll date, and to schemas and
                    // origins in the chosen groups. Column 0 is E.VAR and column 1 the sum.
                    cmd.CommandText = @"SELECT 
                                              E.VAR,
                                              SUM(L.VALOR)
                                              FROM 
                                              LIQUIDACION_TCL L
                                              INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET AND VD.CODEMPLEADO = L.CODEMPLEADO AND VD.CODESQUEMA = L.CODESQUEMA
                                              INNER JOIN EMPLEADO_TPP EM ON EM.CODEMPLEADO = L.CODEMPLEADO
                                              INNER JOIN ENERGIA_TCL E ON E.NUMCUENTA = EM.NUMDOCUMENTO
                                              INNER JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCOLECCION = 'ENERCONCEP' AND L.CODCONCEPTO = CC.CODCONCEPTO
                                              WHERE L.CODNOMINA = " + Motor.CrearParam(cmd, "Liquidacion") + @"
                                              AND L.FECHA BETWEEN E.FECHALIQUIDACION AND L.FECHANOMINA
                                              and Exists( Select * from EsquemaGrupoDet_TCL EGD where EGD.CodEsquema=L.CodEsquema and EGD.CodEsquemaGrupo= " + Motor.CrearParam(cmd, "Esquemas") + @" ) 
                                              and Exists( Select * from GrupoProcedenciaDet_TCL EGD where EGD.CodProcedencia=L.CodProcedencia and EGD.CodGrupoProcedencia= " + Motor.CrearParam(cmd, "Procedencia") + ")" + @"
                                              GROUP BY E.VAR, L.CODEMPLEADO";

                    // Values are bound by name, so their order need not match the placeholders in
                    // the text.
                    Motor.ValorParam(cmd, "Liquidacion", Liquidacion);
                    Motor.ValorParam(cmd, "Procedencia", GrupoProcedencia);
                    Motor.ValorParam(cmd, "Esquemas", EsquemaGrupo);

                    using (dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {

                            sbLinea = new StringBuilder();
                            Registro++;
                            Contador++;
                            NumEmpleados += 1;

                            // Progress is reported on the first row and then on every 500th, for
                            // example rows 1, 500 and 1000.
                            if (Registro == 1 | Registro % 500 == 0)
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Archivo Inicio - Fila: " + Registro.ToString());

                            sbLinea.Clear();
                            sbLinea.Append("02");
                            // Widths 2+25+13+2+7+15 add up to 64, the same total as the header
                            // (2+13+8+3+15+23) and the trailer (2+9+18+35).
                            sbLinea.Append(Funcion.LPad(dr.GetValue(0).ToString(), 25, '0'));
                            sbLinea.Append(Funcion.LPad(dr.GetValue(1).ToString(), 13, '0'));
                            sbLinea.Append("01");
                            sbLinea.Append(Funcion.LPad(Contador.ToString(), 7, '0'));
                            sbLinea.Append(Funcion.RPad("", 15, ' '));
                            // The sum is parsed back from the same text that was padded into the
                            // line, so ValorSum adds exactly the printed value.
                            ValorSum = ValorSum + Decimal.Parse(dr.GetValue(1).ToString());

                            // Character replacement runs after the totals are updated, so it
                            // changes only the written text.
                            if (bCterEspeciales)
                            {
                                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                            }
                            prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                        }
                    }
                }
            }


        }

        private void Encabezado()
        {
            sbLinea = new StringBuilder();

            sbLinea.Clear();
            sbLinea.Append("01");
            // CodCuenta and FechaPagoF are set in Ejecutar, so Encabezado must run after the
            // parameters are read.
            sbLinea.Append(Funcion.LPad(this.CodCuenta, 13, '0'));
            sbLinea.Append(Funcion.LPad(this.FechaPagoF, 8, '0'));
            sbLinea.Append(Funcion.LPad("", 3, '0'));
            sbLinea.Append(Funcion.LPad("", 15, '0'));
            sbLinea.Append(Funcion.RPad("", 23, ' '));


            if (bCterEspeciales)
            {
                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
            }
            prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
        }

        private void Totales()
        {

            sbLinea = new StringBuilder();

            sbLinea.Clear();
            sbLinea.Append("09");
            // The record count takes 9 characters and the grand total 18; ValorSum is written as
            // decimal.ToString() gives it in the current culture.
            sbLinea.Append(Funcion.LPad(this.NumEmpleados.ToString(), 9, '0'));
            sbLinea.Append(Funcion.LPad(this.ValorSum.ToString(), 18, '0'));
            sbLinea.Append(Funcion.RPad("", 35, ' '));

            if (bCterEspeciales)
            {
                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
            }
            prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
        }

        /// <summary>
        /// Loads sParamXML anew on each call. It returns the zero-based iIndex-th Param under
        /// Params of the first PeticionReporte element: a DateTime parsed as yyyy/MM/dd when
        /// TipoDato is "F", otherwise the Valor text.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {

            decimal iCod;
            object resultado;
            string tipoDato;

            XmlDocument xmlParam = new XmlDocument();
            // A null resolver stops LoadXml from fetching external resources such as DTDs.
            xmlParam.XmlResolver = null;
            xmlParam.LoadXml(sParamXML);

            XmlNode PeticionReporte = xmlParam.GetElementsByTagName("PeticionReporte")[0];
            // With fewer than iIndex+1 Param nodes the indexer returns null and the next line
            // throws.
            XmlNode xParam = PeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must parse as a decimal or the call throws, although its value is not returned.
            iCod = decimal.Parse(xParam.SelectSingleNode("Cod").InnerText);

            tipoDato = xParam.SelectSingleNode("TipoDato").InnerText.ToString();
            if (tipoDato == "F")
                resultado = DateTime.ParseExact(xParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                resultado = xParam.SelectSingleNode("Valor").InnerText.ToString();

            return resultado;
        }
    }
}
