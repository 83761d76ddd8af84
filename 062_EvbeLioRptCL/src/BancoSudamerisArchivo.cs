/*
 * Builds a fixed-width payroll payment text file in one of three layouts, chosen by a request
 * parameter. Inicializar stores the request XML, the request code and two flags. Ejecutar then
 * opens a connection and starts file generation through HerramientasReportes. It runs one grouped
 * query of net pay per employee account, formats each row into a line and writes it, then finishes
 * the file, stores it and marks the request done. ResultadoParametro rereads the stored XML on
 * every call to fetch a parameter by position, so Inicializar must run before Ejecutar; progress
 * and failure are reported only through PeticionBD status updates.
 */
using System;
using System.Data;
using System.Xml;
using System.Text;
using System.Data.SqlClient;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// The base BaseBD supplies Motor, which every helper built in the constructor shares.
    /// </summary>
    public class BancoSudamerisArchivo: BaseBD, IArchivosPLanos
    {
        #region Atributos

        /// <summary>
        /// Drives the output file: inicializarGeneracionArchivo, EscribirLinea,
        /// TerminarGeneracionArchivo and InsertarArchivoPlano are called on it in that order.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field so the finally block can reach the connection that the using statement
        /// assigned.
        /// </summary>
        private IDbConnection cnBD = null;
        /// <summary>
        /// Created in the constructor and replaced in Inicializar; every status change for the
        /// request goes through it.
        /// </summary>
        private PeticionBD bdPeticion;
        /// <summary>
        /// Supplies the RPad, LPad, Nvl and Decode helpers that shape every fixed-width field.
        /// </summary>
        private UtilHG Funcion;
        private UtilRptBD Util;
        /// <summary>
        /// Set by Inicializar; names the request whose status is updated and under which the
        /// finished file is stored.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, each fully formatted line is passed through ReemplazarCaracteresEspeciales
        /// before it is written.
        /// </summary>
        private Boolean bCterEspeciales;
        /// <summary>
        /// Passed unchanged to both inicializarGeneracionArchivo and InsertarArchivoPlano.
        /// </summary>
        private Boolean bArchivoBase;
        /// <summary>
        /// Raw request XML that ResultadoParametro parses; it holds its initial value until
        /// Inicializar runs.
        /// </summary>
        private string sParamXML = "";
        #endregion
        #region Constructors

        /// <summary>
        /// All helpers are built from the Motor kept by the base class, so they share its database
        /// settings.
        /// </summary>
        public BancoSudamerisArchivo(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        #endregion
        #region IArchivosPLanos Members

        /// <summary>
        /// The argument is not read; this overload only delegates to the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        
        /// <summary>
        /// Parameter positions used here: 0 payroll run, 1 scheme group, 2 origin group, 3 bank
        /// group, 4 debit bank, 5 layout number, 6 text that only layout 3 writes. Any exception is
        /// caught, logged and stored as the request's error status instead of being rethrown.
        /// </summary>
        public void Ejecutar()
        {
            string sModuloGrp = "BancoSudamerisArchivo";
            String sFormat = "BancoSudameris";
            String sApellidos = "";
            // Running count of written lines, passed into every EscribirLinea call and replaced by
            // its return value.
            Int64 nLinea = 0;
            // Row counter whose only use is deciding when to post a progress message.
            Decimal Contador = 0;
            // One builder is reused for every row and cleared at the start of each. If the
            // special-character replacement hands back a different builder, that one is reused
            // from then on.
            StringBuilder sLinea = new StringBuilder();

            try
            {
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // Must run before any EscribirLinea call; it opens file generation under the
                    // given module and format names.
                    prcHerramientas.inicializarGeneracionArchivo(sModuloGrp, sFormat, bArchivoBase);

                    // Parameter 5 picks the layout. A non-numeric value throws and ends in the
                    // error status. A number other than 1, 2 or 3 matches no case, so the file is
                    // still finished, stored and marked done with no detail lines.
                    int iFormato = Int32.Parse(ResultadoParametro(5).ToString());

                    switch (iFormato)
                    {
                        // Layout 1 has eight fields: 11+2+6+16+2+12+35+13 = 97 characters per line
                        // when every value fits its width, which matches the positions in the
                        // field comments.
                        case 1:  

                                using (IDbCommand dr = Motor.CrearCommand(cnBD))
                                {
                                    // Set before the query runs, so this message is what shows
                                    // while a slow query executes.
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");

                                    // All three layouts run this same query text. Columns: 0
                                    // company account, 1 company account type, 2 Sudameris alias
                                    // of the employee bank code (the Motor.Sql owner prefix is put
                                    // before the function name), 3 employee account, 4 employee
                                    // account type, 5 document, 6 name, 7 income minus deductions
                                    // summed, 8 bank code, 9 ACH code, 10 email. bancosempresa_tcl
                                    // is tied only by the BancoDebitar filter, so its account
                                    // columns repeat on every row, and each matching company row
                                    // multiplies the employee rows.
                                    dr.CommandText =    @" Select  be.cuenta,
                                                                    be.tipocuenta,"+ Motor.Sql.Owner() + @"aliasnumero_frth('CODSUDAMERIS',lb.codbanco),
                                                                    lb.numcuenta, 
                                                                    lb.tipocuenta,
                                                                    e.numdocumento,
                                                                    ev.empleado,
                                                                    sum(s.sumaingresos-s.sumaegresos),
                                                                    lb.codbanco,
                                                                    b.codach,
                                                                    e.email
                                                            from    liquidacionbase_tcl lb, sumaingresosegresos_vicl s, 
                                                                    bancosempresa_tcl be, bancogrupodet_tcl bg, empleado_tpp e, empleado_vipp ev, banco_th b 
                                                            where   lb.codnomina=" + Motor.CrearParam(dr, "Liquidacion") + @" 
                                                            and be.codbanco=" + Motor.CrearParam(dr, "BancoDebitar") + @"
                                                            and bg.codbancogrupo=" + Motor.CrearParam(dr, "BancoGrupo") + @" 
                                                            and lb.codbanco = b.codbanco
                                                            and exists( select * from esquemagrupodet_tcl e, grupoprocedenciadet_tcl p 
                                                                        where e.codesquema=s.codesquema
                                                                        and p.codprocedencia=s.codprocedencia
                                                                        and e.codesquemagrupo=" + Motor.CrearParam(dr, "Esquemas") + @"
                                                                        and p.codgrupoprocedencia=" + Motor.CrearParam(dr, "Procedencias") + @" ) 
                                                            and s.codnomina=lb.codnomina
                                                            and s.numvinculacion=lb.numvinculacion
                                                            and e.codempleado=s.codempleado 
                                                            and ev.codempleado=e.codempleado
                                                            and bg.codbanco=b.codbanco
                                                            group by be.cuenta,be.tipocuenta,lb.codbanco,lb.numcuenta,lb.tipocuenta,e.numdocumento,ev.empleado,b.codach,e.email";
                                    // Values are bound by the names CrearParam placed in the SQL
                                    // text, so each name here must match one used there.
                                    Motor.ValorParam(dr, "Liquidacion", ResultadoParametro(0));
                                    Motor.ValorParam(dr, "Esquemas", ResultadoParametro(1));
                                    Motor.ValorParam(dr, "Procedencias", ResultadoParametro(2));
                                    Motor.ValorParam(dr, "BancoGrupo", ResultadoParametro(3));
                                    Motor.ValorParam(dr, "BancoDebitar", ResultadoParametro(4));

                                    using (IDataReader rdr = dr.ExecuteReader())
                                    {
                                        // Parameter 6 is read once before the loop; only layout 3
                                        // places it in the line.
                                        sApellidos = ResultadoParametro(6).ToString();

                                        while (rdr.Read())
                                        {
                                            Contador = Contador + 1;
                                            // Status is refreshed on row 1 and then on every 500th
                                            // row: 1, 500, 1000 and so on.
                                            if (Contador == 1 || Contador % 500 == 0)
                                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + Contador.ToString());

                                            // Without the clear, each line would also carry the
                                            // previous rows. Field 3 falls back to '0' through Nvl
                                            // when the alias is null and is zero-filled to 6. The
                                            // employee account is also null-guarded and
                                            // zero-filled to 16, and the net sum is zero-filled to
                                            // 13. Both account-type Decode calls pair C and 2 with
                                            // 20 and A and 1 with 21; the employee one adds a
                                            // final 0 after the pairs.
                                            sLinea.Clear();
                                            //1) CODIGO CUENTA --> 1-11

                                            sLinea.Append(Funcion.RPad(rdr.GetValue(0).ToString(), 11, ' '));

                                            //2) Tipo de Cuenta --> 12,13
                                            sLinea.Append(Funcion.Decode(rdr.GetValue(1).ToString(), "C", "20", "2", "20", "A", "21", "1", "21"));
                                            
                                            //3) Sucursal Banco    --> 14-19
                                            sLinea.Append(Funcion.LPad(Funcion.Nvl(rdr, 2, '0').ToString(), 6, '0'));

                                            //4) Numero de Cuenta  --> 20-35
                                            sLinea.Append(Funcion.LPad(Funcion.Nvl(rdr, 3, '0').ToString(), 16, '0'));

                                            //5) Tipo de Cuenta --> 36,37
                                            sLinea.Append(Funcion.Decode(rdr.GetValue(4).ToString(), "C", "20", "2", "20", "A", "21", "1", "21", "0"));

                                            //6) Documento de Identidad     --> 38-49
                                            sLinea.Append(Funcion.RPad(rdr.GetValue(5).ToString(), 12, ' '));

                                            //7) Nombres y Apellidos del Empleado    --> 50-84
                                            sLinea.Append(Funcion.RPad(rdr.GetValue(6).ToString(), 35, ' '));

                                            //8) Suma Neto        --> 85-97
                                            sLinea.Append(Funcion.LPad(rdr.GetValue(7).ToString(), 13, '0'));

                                            // Replacement runs on the complete padded line, and
                                            // the builder it returns takes the place of sLinea.
                                            if (bCterEspeciales)
                                                sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                                            // Called once per row with the reader at the current
                                            // row, before that row's line is written.
                                            prcHerramientas.GenerarNodoGuia(rdr);

                                            // The returned value becomes the line count handed to
                                            // the next call.
                                            nLinea = prcHerramientas.EscribirLinea(sLinea, true, false, nLinea);
                                        }
                                    }
                                }
                                
                                break;

                        // Layout 2 shrinks each account type to one character, so lines are
                        // 11+1+6+16+1+12+35+13 = 95 characters. The employee account is
                        // right-padded with spaces instead of zero-filled, and it is not passed
                        // through Nvl.
                        case 2:  

                                using (IDbCommand dr = Motor.CrearCommand(cnBD))
                                {
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");

                                    dr.CommandText =    @" Select  be.cuenta,
                                                                    be.tipocuenta,"+ Motor.Sql.Owner() + @"aliasnumero_frth('CODSUDAMERIS',lb.codbanco),
                                                                    lb.numcuenta, 
                                                                    lb.tipocuenta,
                                                                    e.numdocumento,
                                                                    ev.empleado,
                                                                    sum(s.sumaingresos-s.sumaegresos),
                                                                    lb.codbanco,
                                                                    b.codach,
                                                                    e.email
                                                            from    liquidacionbase_tcl lb, sumaingresosegresos_vicl s, 
                                                                    bancosempresa_tcl be, bancogrupodet_tcl bg, empleado_tpp e, empleado_vipp ev, banco_th b 
                                                            where   lb.codnomina=" + Motor.CrearParam(dr, "Liquidacion") + @" 
                                                            and be.codbanco=" + Motor.CrearParam(dr, "BancoDebitar") + @" 
                                                            and bg.codbancogrupo=" + Motor.CrearParam(dr, "BancoGrupo") + @" 
                                                            and lb.codbanco = b.codbanco
                                                            and exists( select * from esquemagrupodet_tcl e, grupoprocedenciadet_tcl p 
                                                                        where e.codesquema=s.codesquema
                                                                        and p.codprocedencia=s.codprocedencia
                                                                        and e.codesquemagrupo=" + Motor.CrearParam(dr, "Esquemas") + @"
                                                                        and p.codgrupoprocedencia=" + Motor.CrearParam(dr, "Procedencias") + @" ) 
                                                            and s.codnomina=lb.codnomina
                                                            and s.numvinculacion=lb.numvinculacion
                                                            and e.codempleado=s.codempleado 
                                                            and ev.codempleado=e.codempleado
                                                            and bg.codbanco=b.codbanco
                                                            group by be.cuenta,be.tipocuenta,lb.codbanco,lb.numcuenta,lb.tipocuenta,e.numdocumento,ev.empleado,b.codach,e.email";
                                    
                                    Motor.ValorParam(dr, "Liquidacion", ResultadoParametro(0));
                                    Motor.ValorParam(dr, "Esquemas", ResultadoParametro(1));
                                    Motor.ValorParam(dr, "Procedencias", ResultadoParametro(2));
                                    Motor.ValorParam(dr, "BancoGrupo", ResultadoParametro(3));
                                    Motor.ValorParam(dr, "BancoDebitar", ResultadoParametro(4));

                                    using (IDataReader rdr = dr.ExecuteReader())
                                    {
                                        sApellidos = ResultadoParametro(6).ToString();
                                        while (rdr.Read())
                                        {
                                            Contador = Contador + 1;
                                            if (Contador == 1 || Contador % 500 == 0)
                                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + Contador.ToString());

                                            // Decode pairs here: company type C to 1 and A to 2,
                                            // with a final 1. Employee type C and 2 to 1 and A and
                                            // 1 to 2, with a final 1.
                                            sLinea.Clear();
                                            //1) CODIGO CUENTA --> 1-11
                                            sLinea.Append(Funcion.RPad(rdr.GetValue(0).ToString(), 11, ' '));

                                            //2) Tipo de Cuenta --> 12
                                            sLinea.Append(Funcion.Decode(rdr.GetValue(1).ToString(), "C", "1", "A", "2", "1"));
                                            
                                            //3) Sucursal Banco    --> 13-18
                                            sLinea.Append(Funcion.LPad(Funcion.Nvl(rdr, 2, '0').ToString(), 6, '0'));

                                            //4) Numero de Cuenta  --> 19-34
                                            sLinea.Append(Funcion.RPad(rdr.GetValue(3).ToString(), 16, ' '));

                                            //5) Tipo de Cuenta --> 35
                                            sLinea.Append(Funcion.Decode(rdr.GetValue(4).ToString(), "C", "1", "2", "1", "A", "2", "1", "2", "1"));

                                            //6) Documento de Identidad     --> 36-47
                                            sLinea.Append(Funcion.RPad(rdr.GetValue(5).ToString(), 12, ' '));

                                            //7) Nombres y Apellidos del Empleado    --> 48-82
                                            sLinea.Append(Funcion.RPad(rdr.GetValue(6).ToString(), 35, ' '));

                                            //8) Suma Neto        --> 83-95
                                            sLinea.Append(Funcion.LPad(rdr.GetValue(7).ToString(), 13, '0'));

                                            if (bCterEspeciales)
                                                sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                                            prcHerramientas.GenerarNodoGuia(rdr);

                                            nLinea = prcHerramientas.EscribirLinea(sLinea, true, false, nLinea);
                                        }
                                    }
                                }
                                
                                break;
                        // Layout 3 starts with a 6-space lead field and widens the company account
                        // to 16. It places the employee account type before the account number,
                        // then writes a 22-character name, 80 characters of parameter 6, a
                        // 15-character amount and a 60-character email, 237 characters in all.
                        case 3:  

                                using (IDbCommand dr = Motor.CrearCommand(cnBD))
                                {
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");

                                    dr.CommandText =    @" Select  be.cuenta,
                                                                    be.tipocuenta,"+ Motor.Sql.Owner() + @"aliasnumero_frth('CODSUDAMERIS',lb.codbanco),
                                                                    lb.numcuenta, 
                                                                    lb.tipocuenta,
                                                                    e.numdocumento,
                                                                    ev.empleado,
                                                                    sum(s.sumaingresos-s.sumaegresos),
                                                                    lb.codbanco,
                                                                    b.codach,
                                                                    e.email
                                                            from    liquidacionbase_tcl lb, sumaingresosegresos_vicl s, 
                                                                    bancosempresa_tcl be, bancogrupodet_tcl bg, empleado_tpp e, empleado_vipp ev, banco_th b 
                                                            where   lb.codnomina=" + Motor.CrearParam(dr, "Liquidacion") + @" 
                                                            and be.codbanco=" + Motor.CrearParam(dr, "BancoDebitar") + @"
                                                            and bg.codbancogrupo=" + Motor.CrearParam(dr, "BancoGrupo") + @" 
                                                            and lb.codbanco = b.codbanco
                                                            and exists( select * from esquemagrupodet_tcl e, grupoprocedenciadet_tcl p 
                                                                        where e.codesquema=s.codesquema
                                                                        and p.codprocedencia=s.codprocedencia
                                                                        and e.codesquemagrupo=" + Motor.CrearParam(dr, "Esquemas") + @"
                                                                        and p.codgrupoprocedencia=" + Motor.CrearParam(dr, "Procedencias") + @" ) 
                                                            and s.codnomina=lb.codnomina
                                                            and s.numvinculacion=lb.numvinculacion
                                                            and e.codempleado=s.codempleado 
                                                            and ev.codempleado=e.codempleado
                                                            and bg.codbanco=b.codbanco
                                                            group by be.cuenta,be.tipocuenta,lb.codbanco,lb.numcuenta,lb.tipocuenta,e.numdocumento,ev.empleado,b.codach,e.email";
                                    
                                    Motor.ValorParam(dr, "Liquidacion", ResultadoParametro(0));
                                    Motor.ValorParam(dr, "Esquemas", ResultadoParametro(1));
                                    Motor.ValorParam(dr, "Procedencias", ResultadoParametro(2));
                                    Motor.ValorParam(dr, "BancoGrupo", ResultadoParametro(3));
                                    Motor.ValorParam(dr, "BancoDebitar", ResultadoParametro(4));

                                    using (IDataReader rdr = dr.ExecuteReader())
                                    {
                                        sApellidos = ResultadoParametro(6).ToString();
                                        while (rdr.Read())
                                        {
                                            Contador = Contador + 1;
                                            if (Contador == 1 || Contador % 500 == 0)
                                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + Contador.ToString());

                                            // The amount gets two zeros appended before
                                            // zero-filling, so a sum printed as 1500 is written as
                                            // 000000000150000. The employee type Decode pairs C
                                            // and 2 with 20 and A and 1 with 21, with a final 64.
                                            // The email comes from column 10.
                                            sLinea.Clear();
                                            //1) FORMATO DE REGISTRO --> 1-6
                                            sLinea.Append(Funcion.RPad(" ", 6, ' '));

                                            //2) CODIGO CUENTA --> 7-22
                                            sLinea.Append(Funcion.RPad(rdr.GetValue(0).ToString(), 16, ' '));

                                            //3) Tipo de Cuenta --> 23,24
                                            sLinea.Append(Funcion.Decode(rdr.GetValue(1).ToString(), "C", "20", "2", "20", "A", "21", "1", "21"));
                                            
                                            //4) Sucursal Banco    --> 25-30
                                            sLinea.Append(Funcion.LPad(Funcion.Nvl(rdr, 2, '0').ToString(), 6, '0'));

                                            //5) Tipo de Cuenta --> 31,32
                                            sLinea.Append(Funcion.Decode(rdr.GetValue(4).ToString(), "C", "20", "A", "21", "2", "20", "1", "21","64"));

                                            //6) Numero de Cuenta  --> 33-48
                                            sLinea.Append(Funcion.RPad(rdr.GetValue(3).ToString(), 16, ' '));

                                            //7) Documento de Identidad     --> 49-60
                                            sLinea.Append(Funcion.RPad(rdr.GetValue(5).ToString(), 12, ' '));

                                            //8) Nombres y Apellidos del Empleado    --> 61-82
                                            sLinea.Append(Funcion.RPad(rdr.GetValue(6).ToString(), 22, ' '));

                                            //9) Nombre Empresa    --> 83-162
                                            sLinea.Append(Funcion.RPad(sApellidos, 80, ' '));

                                            //10) Suma Neto        --> 163-177
                                            sLinea.Append(Funcion.LPad(rdr.GetValue(7).ToString() + "00", 15, '0'));

                                            //11) Correo Electronico
                                            sLinea.Append(Funcion.RPad(rdr.GetValue(10).ToString(), 60, ' '));

                                            if (bCterEspeciales)
                                                sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                                            prcHerramientas.GenerarNodoGuia(rdr);

                                            nLinea = prcHerramientas.EscribirLinea(sLinea, true, false, nLinea);
                                        }
                                    }
                                }
                                
                                break;

                    }

                    // Runs after the switch, so it closes the file even when no case matched. It
                    // must come before InsertarArchivoPlano, which stores the result under
                    // CodPeticion as TXT.
                    prcHerramientas.TerminarGeneracionArchivo();

                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                    // Reached only when every earlier step succeeded; otherwise the catch sets the
                    // error status.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                // The full exception text, stack trace included, becomes the status message.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the field connection if it is still open on leaving, whichever path was
                // taken.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Must be called before Ejecutar: it supplies the XML that ResultadoParametro reads and
        /// the request code that every status update uses. It also rebuilds bdPeticion and marks
        /// the request as starting.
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
        /// Returns the iIndex-th Param under Params in the first PeticionReporte element, counting
        /// from 0. The XML is reparsed on each call, so every parameter read costs a full parse.
        /// TipoDato F yields a DateTime parsed exactly as yyyy/MM/dd; any other type yields the
        /// Valor text.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(sParamXML);
            //Node del documento
            XmlNode xDocNode = xDoc.GetElementsByTagName("PeticionReporte")[0];
            // An index past the last Param gives a null node, and the next line then throws a
            // NullReferenceException.
            XmlNode xNodeParametro = xDocNode.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must parse as a decimal, or the whole lookup throws.
            decimal CodNodo = decimal.Parse(xNodeParametro.SelectSingleNode("Cod").InnerText);
            object oValor;
            string sTipoDato = xNodeParametro.SelectSingleNode("TipoDato").InnerText.ToString();

            // The comparison is exact and case-sensitive, so only an uppercase F produces a date.
            if (sTipoDato == "F")
                oValor = DateTime.ParseExact(xNodeParametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = xNodeParametro.SelectSingleNode("Valor").InnerText.ToString();

            return oValor;
        }

        #endregion
    }
}
