/*
 * Turns one payroll run, identified by CodNomina, into a semicolon-separated ledger journal text
 * file with thirteen columns and stores it against a report request. Inicializar keeps the request
 * code and flags, creates the status writer, deserializes the request XML and creates the file
 * helper. Ejecutar loads the query through ObtenerDatosContables, writes one line per row sorted
 * by employee, and after each employee's rows calls ObtenerValorNeto to write a net line. Progress
 * and the outcome, Terminado or Error, are recorded through CambiarEstado.
 */
using System;
using System.Linq;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Text;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Only Inicializar assigns bdPeticion, oPeticionReporte and prcHerramientas, so it must run
    /// before Ejecutar.
    /// </summary>
    public class InterfazContableDynamicLorvoro : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Se declaran las variables locales de la clase usualmente para guardar los parámetros con los que se incializa el proceso.
        /// </summary>
        string sNombreClase, sModulo, sEspacioNombres, sParamXML = "";
        /// <summary>
        /// Request code used for every status change and for storing the finished file.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// When true, each written line first goes through ReemplazarCaracteresEspeciales.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Given unchanged to inicializarGeneracionArchivo and InsertarArchivoPlano.
        /// </summary>
        bool bArchivoBase;
        PeticionBD bdPeticion;
        PeticionReporte oPeticionReporte;
        HerramientasReportes prcHerramientas;

        //----------- Constructores -----------//

        /// <summary>
        /// Constructor por defecto llamado por el bróker.
        /// </summary>
        /// <param name="MotorBD">El motor de conexión a la base de datos.</param>
        public InterfazContableDynamicLorvoro(Motor MotorBD) : base(MotorBD)
        {
            sNombreClase = GetType().Name;
            sEspacioNombres = GetType().Namespace;
            // The module code is the namespace's last two characters, "CL" here, reported by
            // UtilHGPrc.EventoCatch.
            sModulo = sEspacioNombres.Substring(sEspacioNombres.Length - 2);
        }

        //----------- Metodos -----------//

        private string DatosRegActual(IDataReader drDatos)
        {
            // This is the group key: a change in CodEmpleado between consecutive rows triggers
            // a net line.
            return drDatos["CodEmpleado"].ToString();
        }
        /// <summary>
        /// The argument is ignored; this overload only calls Ejecutar().
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        /// <summary>
        /// Método principal del proceso que realiza el trabajo del mismo.
        /// Requiere de que la clase haya sido inicializada con el método de inicialización.
        /// </summary>
        public void Ejecutar()
        {
            string CtCol = ";";
            StringBuilder LineaLarga = new StringBuilder();
            IDbCommand dcSel;
            IDataReader drDatos;
            // Created before the try so the finally block can close and dispose it on any path.
            IDbConnection dbConexion = Motor.CrearConnection();

            string la_cuenta, la_CodCuenta;

            decimal vValorCred = 0;
            bool FinCursor;
            decimal vValorDeb = 0;
            try
            {
                using (dcSel = Motor.CrearCommand(dbConexion))
                {
                    // The query is ordered by CodEmpleado, which the group break in the loop
                    // relies on.
                    ObtenerDatosContables(dcSel);

                    prcHerramientas.inicializarGeneracionArchivo(sNombreClase, sNombreClase + "XML", bArchivoBase);
                    // Header of thirteen columns; each data line appends thirteen fields, the last
                    // without a trailing separator.
                    LineaLarga = new StringBuilder("LEDGERJOURNALACTYPE;ACCOUNTNUM;DESCRIPTION;AMOUNTDEBIT;AMOUNTCREDIT;CURRENCYCODE;DEPARTMENTDIM;DATAAREAID;RECVERSION;RECID;CENTERCOSTDIM;TRANSDATE;PURPOSE");
                    prcHerramientas.EscribirLinea(LineaLarga, true, false);

                    dbConexion.Open();
                    drDatos = Motor.EjecutarReader(dcSel);
                    int indice = 0;
                    // No rows means a header-only file that is still inserted and marked
                    // Terminado.
                    if (drDatos.Read())
                    {
                        la_CodCuenta = "";
                        la_cuenta = DatosRegActual(drDatos);

                        FinCursor = false;
                        // This is a read-ahead loop: each pass writes a row, then reads the next
                        // one to detect the end of the group. The "" set at end of data never
                        // matches a non-empty key, so the last group always gets a net line.
                        while (FinCursor == false)
                        {
                            // indice numbers data and net lines together and fills RECID; progress
                            // is reported on the first line and when indice is a multiple of 500.
                            indice++;
                            if (indice == 1 || indice % 500 == 0)
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, String.Format("Procesando registro. NumVinculacion={0} ", drDatos["CodEmpleado"]));

                            LineaLarga.Clear();
                            LineaLarga.Append((drDatos["Secuencia"] != DBNull.Value ? (drDatos["Secuencia"].ToString()) : "") + CtCol);

                            var numCuenta = string.Empty;
                            if (!(drDatos["Secuencia"] == DBNull.Value))
                            {
                                // Secuencia 0 writes CodCuenta as ACCOUNTNUM; 2 writes
                                // NumeroCuenta, the employee code for DYNAMICCUENTA concepts and
                                // the third party Nit otherwise.
                                if ((drDatos["Secuencia"].ToString()).Equals("0"))
                                    numCuenta = (drDatos["CodCuenta"] != DBNull.Value ? (drDatos["CodCuenta"].ToString()) : "");
                                else if ((drDatos["Secuencia"].ToString()).Equals("2"))
                                    numCuenta = (drDatos["NumeroCuenta"] != DBNull.Value ? (drDatos["NumeroCuenta"].ToString()) : "");
                            }

                            LineaLarga.Append(numCuenta + CtCol);
                            LineaLarga.Append((drDatos["Concepto"] != DBNull.Value ? (drDatos["Concepto"].ToString()) : "") + CtCol);
                            // "D" fills the debit column and leaves credit empty, "C" the reverse,
                            // case ignored; other values append neither column.
                            if (drDatos["CuentaTipo"].ToString().ToUpper() == "D")
                            {
                                // {0:N0} rounds to whole units with culture group separators, e.g.
                                // 98765.4 gives "98,765" under en-US.
                                LineaLarga.Append((drDatos["Valor"] != DBNull.Value ? String.Format("{0:N0}", drDatos["Valor"]) : "") + CtCol);
                                LineaLarga.Append(CtCol);
                            }
                            else if (drDatos["CuentaTipo"].ToString().ToUpper() == "C")
                            {
                                LineaLarga.Append(CtCol);
                                LineaLarga.Append((drDatos["Valor"] != DBNull.Value ? string.Format("{0:N0}", drDatos["Valor"]) : "") + CtCol);
                            }
                            LineaLarga.Append("COP" + CtCol);
                            var dt = drDatos["CodDepartamento"] != DBNull.Value ? drDatos["CodDepartamento"].ToString() : "";
                            LineaLarga.Append(dt + CtCol);
                            var id = drDatos["Empresa"] != DBNull.Value ? drDatos["Empresa"].ToString() : "";
                            LineaLarga.Append(id + CtCol);
                            // The payroll code lands in RECVERSION and is reused for the net
                            // line's ObtenerValorNeto call.
                            var cn = drDatos["CodNomina"] != DBNull.Value ? drDatos["CodNomina"].ToString() : "";
                            LineaLarga.Append(cn + CtCol);
                            LineaLarga.Append(indice + CtCol);
                            var cc = drDatos["CodCentroCosto"] != DBNull.Value ? drDatos["CodCentroCosto"].ToString() : "";
                            LineaLarga.Append(cc + CtCol);
                            DateTime fec = DateTime.Now;
                            // With a null Fecha the column stays empty, but fecha keeps the
                            // current time and would appear on the net line.
                            DateTime fecha = DateTime.Now;
                            if (!(drDatos["Fecha"] == DBNull.Value))
                            {
                                // Moves Fecha to its month's last day: first of month, plus one
                                // month, minus one day; the 5th of a 31-day month becomes the
                                // 31st.
                                fec = DateTime.Parse(drDatos["Fecha"].ToString());
                                DateTime fecpri = new DateTime(fec.Year, fec.Month, 1);
                                fecpri = fecpri.AddMonths(1);
                                fecha = fecpri.AddDays(-1);
                                LineaLarga.Append(String.Format("{0:dd/MM/yyyy}",fecha) + CtCol);
                            }
                            else
                                LineaLarga.Append(CtCol);
                            // PURPOSE is the last column, so no separator follows it.
                            var proposito = (drDatos["Proposito"] != DBNull.Value ? drDatos["Proposito"].ToString() : ""); 
                            LineaLarga.Append(proposito);
                            // Read now so the net line can use this row's employee code after the
                            // reader moves on.
                            var ce = (drDatos["CodEmpleado"] != DBNull.Value ? drDatos["CodEmpleado"].ToString() : "");

                            if (bCterEspeciales)
                                LineaLarga = prcHerramientas.ReemplazarCaracteresEspeciales(LineaLarga);
                            prcHerramientas.EscribirLinea(LineaLarga, true, false);

                            // The cast assumes NumVinculacion arrives as a decimal; any other type
                            // throws InvalidCastException, which the handlers below record as
                            // Error.
                            vValorCred = (decimal)drDatos["NumVinculacion"];
                            // Saves the current key before the read-ahead replaces la_cuenta.
                            la_CodCuenta = la_cuenta;
                            if (drDatos.Read())
                            {
                                la_cuenta = DatosRegActual(drDatos);
                            }
                            else
                            {
                                la_cuenta = "";
                                FinCursor = true;
                            }
                            // A changed key means this row ended its group; the net line takes its
                            // other fields from the row just written.
                            if (la_cuenta != la_CodCuenta)
                            {
                                indice++;
                                LineaLarga.Clear();
                                // Net line: type 2, employee code as ACCOUNTNUM, empty debit,
                                // truncated net as credit; the date uses culture-dependent
                                // ToShortDateString.
                                LineaLarga.AppendFormat("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}", "2" + CtCol, ce + CtCol, "Neto de Liquidacion" + CtCol, (CtCol),
                                    ObtenerValorNeto(cn, ce) + CtCol, "COP" + CtCol, dt + CtCol, id + CtCol, cn + CtCol, indice + CtCol, cc + CtCol, fecha.ToShortDateString() + CtCol, proposito);
                                vValorDeb = 0;
                                vValorCred = 0;

                                if (bCterEspeciales)
                                    LineaLarga = prcHerramientas.ReemplazarCaracteresEspeciales(LineaLarga);
                                prcHerramientas.EscribirLinea(LineaLarga, true, false);
                            }
                        }
                        
                    }
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    // Closing precedes insertion, and InsertarArchivoPlano stores the file with
                    // the "txt" extension.
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "txt");

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (ApplicationException exc)
            {
                // Both handlers store EventoCatch's text as the Error status and do not rethrow.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, UtilHGPrc.EventoCatch(Motor, exc, sModulo, sEspacioNombres + "." + sNombreClase));
            }
            catch (Exception exc)
            {

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, UtilHGPrc.EventoCatch(Motor, exc, sModulo, sEspacioNombres + "." + sNombreClase));
            }
            finally
            {
                // Closes only an opened connection, then always disposes it.
                if (dbConexion.State == ConnectionState.Open)
                    dbConexion.Close();
                dbConexion.Dispose();
            }
        }

        /// <summary>
        /// Al crear un proceso por parámetro, se requiere mediante reflexión invocar
        /// un constructor vacío y posteriormente llamar al método inicializar para enviar los parámetros
        /// </summary>
        /// <param name="ParamXML">El XML con los parámetros que definen las condiciones de trabajo del proceso.</param>
        /// <param name="pCodPeticion">El código de la petición.</param>
        /// <param name="CterEspeciales">Indica si se deben o no remplazar los caracteres especiales.</param>
        /// <param name="ArchivoBase">Indica si se debe o no insertar a la tabla de ArcPlanoTemporal_DYA.</param>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // Created before deserializing, so "Iniciando..." is saved even if the XML fails to
            // parse.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

            oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);
            prcHerramientas = new HerramientasReportes(Motor);
        }

        //----------- Metodos Específicos.-----------//

        /// <summary>
        /// Método específico que crea el objeto Command y le carga la consulta a ejecutar, es invocado por el proceso principal.
        /// </summary>
        /// <param name="dcSel">El objeto Command al que se le carga la consulta.</param>
        private void ObtenerDatosContables(IDbCommand dcSel)
        {
            // Sums Valor per sequence, account, concept, employee, third party, accounts, cost
            // centre and date for one payroll, concept types I, D, A, P with a debit or credit
            // account; the inner join to Ciudad_TH drops rows whose work city has no Ciudad_TH
            // row, and Empresa_TPP with CodEmpresa = 1 supplies Empresa.
            dcSel.CommandText =
              " Select CC.Secuencia, CC.CodCuenta, " +
              "                      (Case When C.CodConcepto = (Select CodConcepto From ColeccionConcepto_TCL Where CodColeccion = 'DYNAMICCUENTA' And CodConcepto = C.CodConcepto) Then L.CodEmpleado Else T.Nit End) NumeroCuenta," +
              "                      C.Concepto, L.CtaDebito, L.CtaCredito, sum(L.Valor) Valor, " + Motor.Sql.Owner() + "AliasNumero_FRTH('DEPAR_DYNAMIC',VD.CodCiudadUbicacionLaboral) CodDepartamento, Emp.Empresa, LB.CodNomina, L.CodCentroCosto, L.Fecha," +
              "                      (Case When C.CodConcepto = (Select CodConcepto From ColeccionConcepto_TCL Where CodColeccion = 'DYNAMICPROPOSITO' And CodConcepto = C.CodConcepto) Then T.Nit Else L.CodEmpleado End) Proposito," +
              "                      L.CodEmpleado, VD.NumVinculacion, CC.CuentaTipo" +
              "                    From Liquidacion_TCL L" +
              "                      Inner Join LiquidacionBase_TCL LB On L.CodNomina = LB.CodNomina And L.NumVinculacion = LB.NumVinculacion" +
              "                      Inner Join Concepto_TCL C On L.CodConcepto = C.CodConcepto" +
              "                      Inner Join CuentaConcepto_TCL CC On C.CodConcepto = CC.CodConcepto and L.TipoConcepto = CC.TipoConcepto" +
              "                      Inner Join VinculacionDet_TPP VD On VD.NumVinculacion = LB.Numvinculacion And VD.VinculacionDet = LB.VinculacionDet And CC.CodArea=VD.CodArea" +
              "                      Inner Join Ciudad_TH Ci On Ci.CodCiudad = VD.CodCiudadUbicacionLaboral" +
              "                      Left Join Terceros_TCL T On L.CodTercero = T.CodTercero," +
              "                      Empresa_TPP Emp " +
              "                    Where CC.Secuencia in (0,2) " +
              "                      And L.TipoConcepto in ('I','D','A','P') " +
              "                      And (L.CtaDebito Is Not Null Or L.CtaCredito Is Not Null)" +
              "                      And Emp.CodEmpresa = 1" +
              "                      And LB.CodNomina = " + Motor.CrearParam(dcSel, "CodNomina") +
              "                      Group By CC.Secuencia, CC.CodCuenta, C.CodConcepto, L.CodEmpleado, T.Nit, C.Concepto, L.CtaDebito, L.CtaCredito, VD.CodCiudadUbicacionLaboral, " +
              "                      Emp.Empresa, LB.CodNomina, L.CodCentroCosto, L.Fecha, VD.NumVinculacion, CC.CuentaTipo" +
              "                    Order By L.CodEmpleado, L.CtaDebito,L.CtaCredito ";

            // Payroll code from the request's first result parameter; timeout in seconds.
            Motor.ValorParam(dcSel, "CodNomina", oPeticionReporte.ResultadoParametro(0));
            dcSel.CommandTimeout = 1000;
        }

        /// <summary>
        /// Runs once per employee group on a new connection, summing the DYNAMICNETO concepts for
        /// that payroll and employee; decimal.ToInt32 truncates toward zero (750.9 gives 750) and
        /// throws OverflowException outside the Int32 range.
        /// </summary>
        private int ObtenerValorNeto(string codNomina, string codEmpleado)
        {
            IDbCommand dcSel;
            decimal total = 0;
            using (IDbConnection dbConexion = Motor.CrearConnection())
            using (dcSel = Motor.CrearCommand(dbConexion))
            {
                dcSel.CommandText =
                    " Select Sum(L.Valor) Valor" +
                    "                                            From Liquidacion_TCL L" +
                    "                                            Inner Join ColeccionConcepto_TCL CC On CC.CodConcepto = L.CodConcepto " +
                    "                                            Where CC.CodColeccion = 'DYNAMICNETO' " +
                    "                                            And L.CodNomina = " + Motor.CrearParam(dcSel, "CodNomina") + " And L.CodEmpleado = " + Motor.CrearParam(dcSel, "CodEmpleado") + " ";
                Motor.ValorParam(dcSel, "CodNomina", codNomina);
                Motor.ValorParam(dcSel, "CodEmpleado", codEmpleado);
                dcSel.CommandTimeout = 1000;
                // The scalar is formatted and reparsed, so parsing follows the current culture.
                total = decimal.Parse(Motor.LeerEscalar(dcSel, 0).ToString());
                dcSel.Dispose();
                dbConexion.Close();
            }

            return (decimal.ToInt32(total));
        }
    }
}
