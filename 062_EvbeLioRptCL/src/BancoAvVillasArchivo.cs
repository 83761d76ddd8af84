/*
 * Writes a payroll payment file for one liquidation in one of six layouts chosen by parameter 5,
 * then stores it with the report request. Inicializar must run first to supply the parameter XML,
 * request code and flags. Depending on the layout, Ejecutar writes a header from the database
 * clock and, for layout 1, two constant control records. It then writes one detail record per
 * net-pay row while totalling amounts and counts, followed by a trailer; layout 4 instead writes
 * one grouped line per account. Every line goes through HerramientasReportes, and the counter
 * returned by each EscribirLinea is passed into the next. Layout 1 ends by handing its totals to
 * SobreEscribir.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Collections.Generic;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    // ARCHIVO BANCO AV VILLAS
    public class BancoAvVillasArchivo : BaseBD, IArchivosPLanos
    {

        /// <summary>
        /// Single writer for every line of the file, and also the object that inserts the finished
        /// file.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept in a field so the finally block can check its state and close it.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Writes status for CodPeticion. Inicializar replaces this instance before its first
        /// status change.
        /// </summary>
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        /// <summary>
        /// CodPeticion and both flags are set only by Inicializar. Until then CodPeticion is 0 and
        /// both flags are false.
        /// </summary>
        private long CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;
        /// <summary>
        /// Parsed again on every ResultadoParametro call. It stays empty until Inicializar, and
        /// LoadXml rejects an empty string.
        /// </summary>
        private string sParamXML = "";

        /// <summary>
        /// Creates the helpers over the same Motor as the base class. No database work happens
        /// here.
        /// </summary>
        public BancoAvVillasArchivo(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(this.Motor);
            this.bdPeticion = new PeticionBD(this.Motor);
            this.Funcion = new UtilHG();
        }

        /// <summary>
        /// Takes an object so it fits a one-argument callback. The argument is not used.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();

        }


        public void Ejecutar()
        {
            string Usuario = "BancoAvVillasArchivo";
            string sTipo = "BancoAvVillas";
            // One builder is reused for every line, and each section clears it with Remove before
            // appending. ReemplazarCaracteresEspeciales may swap in a new instance.
            System.Text.StringBuilder stNota = new System.Text.StringBuilder();
            // Running value returned by EscribirLinea and fed back into it. Lines must therefore
            // be written strictly in sequence, header first.
            long Consecutivo = 0;
            // Sum of whole-unit net pay over the detail rows. The trailer total and the layout 1
            // totals both derive from it.
            long iValorTotal = 0;
            // Counts detail rows for the trailer and layout 1. Layout 5 also prints it as a
            // per-row sequence number.
            int iCantidadRegistros = 0;
            int iTipoProceso = 0;


            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(Usuario, sTipo, this.bArchivoBase);

                    // A non-numeric value throws and ends in Error. Values outside 1 to 6 match no
                    // branch, so an empty file is still terminated, inserted and marked Terminado.
                    iTipoProceso = int.Parse(ResultadoParametro(5).ToString());


                    // Header for every layout except 4.
                    if ((iTipoProceso == 1) || (iTipoProceso == 2) || (iTipoProceso == 3) || (iTipoProceso == 5) || (iTipoProceso == 6))
                    {
                        using (IDbCommand oComando = Motor.CrearCommand())
                        {
                            // Dual returns exactly one row, so the loop writes a single header
                            // with the server date as YYYYMMDD and time as HH24MISS.
                            oComando.CommandText = " Select to_Char(sysdate,'YYYYMMDD'), to_Char(sysdate,'HH24MISS') From Dual";
                            oComando.Connection = cnBD;

                            using (IDataReader drDatos = oComando.ExecuteReader())
                            {
                                while (drDatos.Read())
                                {
                                    stNota.Remove(0, stNota.Length);

                                    // Layout 1 header is 01, date, 08802, fifteen '|' characters,
                                    // 39 zeros and 888: 72 characters with no time field.
                                    if (iTipoProceso == 1)
                                    {
                                        stNota.Append("01");
                                        stNota.Append(drDatos.GetValue(0)); // Fecha
                                        stNota.Append("08802"); // IDCuenta cuenta de cargo                                         
                                        stNota.Append("|".PadLeft(15, '|'));
                                        stNota.Append("0".PadLeft(39, '0'));
                                        stNota.Append("888");
                                    }
                                    // Layouts 2 and 5 add the six-digit time and 170 spaces:
                                    // 2+8+6+5+170 = 191 characters.
                                    if ((iTipoProceso == 2) || (iTipoProceso == 5))
                                    {
                                        stNota.Append("01");
                                        stNota.Append(drDatos.GetValue(0)); // Fecha
                                        stNota.Append(drDatos.GetValue(1)); // Hora
                                        stNota.Append("08802"); // IDCuenta cuenta de cargo                                        
                                        stNota.Append(" ".PadLeft(170, ' '));
                                    }
                                    // Same header as layouts 2 and 5 with 50 spaces instead, 71
                                    // characters. Layout 6 below uses 50 'B' characters in their
                                    // place.
                                    if (iTipoProceso == 3)
                                    {
                                        stNota.Append("01");
                                        stNota.Append(drDatos.GetValue(0)); // Fecha
                                        stNota.Append(drDatos.GetValue(1)); // Hora
                                        stNota.Append("08802"); // IDCuenta cuenta de cargo                                        
                                        stNota.Append(" ".PadLeft(50, ' '));
                                    }
                                    if (iTipoProceso == 6)
                                    {
                                        stNota.Append("01");
                                        stNota.Append(drDatos.GetValue(0)); // Fecha
                                        stNota.Append(drDatos.GetValue(1)); // Hora
                                        stNota.Append("08802"); // IDCuenta cuenta de cargo                                        
                                        stNota.Append("B".PadLeft(50, 'B'));
                                    }
                                    if (bCterEspeciales)
                                        stNota = prcHerramientas.ReemplazarCaracteresEspeciales(stNota);
                                    prcHerramientas.GenerarNodoGuia(drDatos);
                                    // The third argument is true for header and layout 1 control
                                    // lines and false for detail, trailer and layout 4 lines.
                                    Consecutivo = prcHerramientas.EscribirLinea(stNota, true, true, Consecutivo);
                                }
                            }
                        }
                    }

                    // Layout 1 only: two more control lines, built from constant SELECTs on Dual,
                    // written after the header and before the details.
                    if (iTipoProceso == 1)
                    {
                        using (IDbCommand oComando = Motor.CrearCommand())
                        {
                            // NumeroRegistros and TotalGiro are null and never read. The line
                            // built below is 006, nine zeros, a six-digit YYMMDD date (shorter
                            // than the header date), D, four '|' characters and a 0, fourteen '|'
                            // characters, the filler and 888.
                            oComando.CommandText = " Select '006' as CodigoTransaccion, lpad('0',9,'0') as Filler, "
                                                 + "To_Char(sysdate,'YYMMDD') as Fecha, 'D' as Jornada, null as NumeroRegistros, "
                                                 + "null as TotalGiro, lpad('0',39,'0') as Filler, '888' as Constante "
                                                 + "From Dual";
                            oComando.Connection = cnBD;

                            using (IDataReader drDatos = oComando.ExecuteReader())
                            {
                                while (drDatos.Read())
                                {
                                    stNota.Remove(0, stNota.Length);
                                    stNota.Append(drDatos["CodigoTransaccion"]);
                                    stNota.Append(drDatos["Filler"]);
                                    stNota.Append(drDatos["Fecha"]);
                                    stNota.Append(drDatos["Jornada"]);
                                    stNota.Append("|".PadLeft(4, '|') + "0");
                                    stNota.Append("|".PadLeft(14, '|'));
                                    stNota.Append(drDatos["Filler"]);
                                    stNota.Append(drDatos["Constante"]);
                                    if (bCterEspeciales)
                                        stNota = prcHerramientas.ReemplazarCaracteresEspeciales(stNota);
                                    prcHerramientas.GenerarNodoGuia(drDatos);
                                    Consecutivo = prcHerramientas.EscribirLinea(stNota, true, true, Consecutivo);
                                }
                            }

                        }

                        using (IDbCommand oComando = Motor.CrearCommand())
                        {
                            // Parameter 2 is the account for record 005. Oracle's LPAD zero-fills
                            // it to nine characters and cuts anything longer to nine.
                            oComando.CommandText = " Select '005' as CodigoTransaccion, "
                                                 + "Lpad(" + Motor.CrearParam(oComando, "Cuenta") + ",9,'0') as NumeroCuenta, "
                                                 + "null as TotalGiro, Lpad('0',52,'0') as Filler, '888' as Constante "
                                                 + "From Dual";
                            Motor.ValorParam(oComando, "Cuenta", ResultadoParametro(2));
                            oComando.Connection = cnBD;
                            using (IDataReader drDatos = oComando.ExecuteReader())
                            {
                                while (drDatos.Read())
                                {
                                    stNota.Remove(0, stNota.Length);
                                    stNota.Append(drDatos["CodigoTransaccion"]);
                                    stNota.Append(drDatos["NumeroCuenta"]);
                                    // Thirteen '|' characters follow the account, then 52 zeros
                                    // and 888.
                                    stNota.Append("|".PadLeft(13, '|'));
                                    stNota.Append(drDatos["Filler"]);
                                    stNota.Append(drDatos["Constante"]);
                                    if (bCterEspeciales)
                                        stNota = prcHerramientas.ReemplazarCaracteresEspeciales(stNota);
                                    prcHerramientas.GenerarNodoGuia(drDatos);
                                    Consecutivo = prcHerramientas.EscribirLinea(stNota, true, true, Consecutivo);
                                }
                            }

                        }
                    }


                    #region Detalle
                    // Detail section for every layout except 4. iValorTotal and iCantidadRegistros
                    // are accumulated here, before the trailer and the layout 1 totals use them.
                    if ((iTipoProceso == 1) || (iTipoProceso == 2) || (iTipoProceso == 3) || (iTipoProceso == 5) || (iTipoProceso == 6))
                    {
                        using (IDbCommand oComando = Motor.CrearCommand())
                        {
                            // Columns by index: 0 account to 9 digits; 1 net times 100 to 13
                            // digits; 2 and 4 map be.TipoCuenta and lb.TipoCuenta through DECODE
                            // to '06' or '01'; 3 and 5 accounts to 16 digits; 6 net to 16 digits
                            // plus '00'; 7 name padded to 30; 8 document to 11 digits; 9 raw net;
                            // 10 raw name. Oracle LPAD and RPAD cut longer values to the given
                            // length. A DECODE with no match yields null, which appends as
                            // nothing. There is no GROUP BY, so each joined row gives one line.
                            oComando.CommandText = // REGISTROS
                                     " Select lpad(lb.NumCuenta,9,'0') as NumeroCuenta, "
                                     + "lpad((s.SumaIngresos-s.SumaEgresos)*100,13,'0') as Valor, "
                                     + "decode(be.TipoCuenta,'C','06','A','01',1,'01',2,'06'), "
                                     + "lpad(be.Cuenta,16,0), "
                                     + "decode(lb.TipoCuenta,'C','06','A','01',1,'01',2,'06'), "
                                     + "lpad(lb.NumCuenta,16,0), "
                                     + "lpad(s.SumaIngresos - s.SumaEgresos,16,0)||'00', "
                                     + "rpad(ev.Empleado,30), "
                                     + "lpad(e.NumDocumento,11,'0'), "
                                     + "s.SumaIngresos - s.SumaEgresos, "
                                     + "ev.Empleado "

                                     + "From LiquidacionBase_TCL lb, Empleado_TPP e, Empleado_VIPP ev, "
                                     + "SumaIngresosEgresos_VICL s, BancosEmpresa_TCL be, BancoGrupoDet_TCL bg "

                                     + "Where lb.CodNomina =" + Motor.CrearParam(oComando, "Liquidacion") + " And "
                                     + "lb.CodNomina = s.CodNomina And "
                                     + "lb.NumVinculacion = s.NumVinculacion And "
                                     + "e.CodEmpleado = s.CodEmpleado And "
                                     + "ev.CodEmpleado = e.CodEmpleado And "
                                     + "lb.CodBanco = bg.CodBanco And "
                                     + "be.CodBanco = bg.CodBanco And "
                                     + "bg.CodBancoGrupo =" + Motor.CrearParam(oComando, "BancoGrupo") + " And "
                                     + "Exists(	 Select * From EsquemaGrupoDet_TCL e Where e.CodEsquema = s.CodEsquema And "
                                     + " e.CodEsquemaGrupo =" + Motor.CrearParam(oComando, "Esquemas") + " ) And "
                                     + "Exists( Select * From GrupoProcedenciaDet_TCL p Where p.CodProcedencia = s.CodProcedencia And "
                                     + "p.CodGrupoProcedencia =" + Motor.CrearParam(oComando, "Procedencias") + " )";

                            // Parameters are bound by name, so these calls may run in any order.
                            // Indices 3, 4, 0 and 1 feed schema group, origin group, liquidation
                            // and bank group.
                            Motor.ValorParam(oComando, "Esquemas", ResultadoParametro(3));
                            Motor.ValorParam(oComando, "Procedencias", ResultadoParametro(4));
                            Motor.ValorParam(oComando, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(oComando, "BancoGrupo", ResultadoParametro(1));

                            oComando.Connection = cnBD;

                            using (IDataReader drDatos = oComando.ExecuteReader())
                            {
                                while (drDatos.Read())
                                {
                                    stNota.Remove(0, stNota.Length);

                                    // Column 9 must be a whole number: a fractional net such as
                                    // 1500.5 makes long.Parse throw, ending the request in Error.
                                    // With nets 1000 and 2500, the totals become 3500 and 2.
                                    iValorTotal += long.Parse(drDatos.GetValue(9).ToString());
                                    iCantidadRegistros++;

                                    // Layout 1 detail is 006, account, value, 52 zeros and 888:
                                    // 3+9+13+52+3 = 80 characters.
                                    if (iTipoProceso == 1)
                                    {
                                        stNota.Append("006");
                                        stNota.Append(drDatos.GetValue(0));
                                        stNota.Append(drDatos.GetValue(1));
                                        stNota.Append("0".PadLeft(52, '0'));
                                        stNota.Append("888");
                                    }
                                    // Layouts 2 and 3 share one detail format. Layout 5 replaces
                                    // the nine zeros after column 5 with a running sequence.
                                    if ((iTipoProceso == 2) || (iTipoProceso == 3))
                                    {
                                        stNota.Append("0200");
                                        stNota.Append("002"); // Cod. Franquisia
                                        stNota.Append("3");
                                        stNota.Append(drDatos.GetValue(2));
                                        stNota.Append(drDatos.GetValue(3));
                                        stNota.Append("052");
                                        stNota.Append(drDatos.GetValue(4));
                                        stNota.Append(drDatos.GetValue(5));
                                        stNota.Append("0".PadLeft(9, '0'));
                                        stNota.Append(drDatos.GetValue(6)); //Cant
                                        stNota.Append("0".PadLeft(30, '0'));
                                        stNota.Append("0".PadLeft(18, '0'));
                                        stNota.Append(drDatos.GetValue(7));  //Empleado
                                        stNota.Append(drDatos.GetValue(8));
                                        stNota.Append("0".PadLeft(8, '0'));
                                        stNota.Append("0".PadLeft(20, '0'));
                                    }

                                    #region Especiales
                                    // Differs from layouts 2 and 3 in two places: a fixed '01'
                                    // stands in for column 2, and iCantidadRegistros padded to
                                    // nine digits replaces the zeros. The count was already
                                    // incremented, so the first row shows 000000001.
                                    if (iTipoProceso == 5)
                                    {
                                        stNota.Append("0200");
                                        stNota.Append("002");
                                        stNota.Append("3");
                                        stNota.Append("01");
                                        stNota.Append(drDatos.GetValue(3));
                                        stNota.Append("052");
                                        stNota.Append(drDatos.GetValue(4));
                                        stNota.Append(drDatos.GetValue(5));
                                        stNota.Append(iCantidadRegistros.ToString().PadLeft(9, '0'));
                                        stNota.Append(drDatos.GetValue(6));
                                        stNota.Append("0".PadLeft(30, '0'));
                                        stNota.Append("0".PadLeft(18, '0'));
                                        stNota.Append(drDatos.GetValue(7));
                                        stNota.Append(drDatos.GetValue(8));
                                        stNota.Append("0".PadLeft(8, '0'));
                                        stNota.Append("0".PadLeft(20, '0'));
                                    }

                                    // Matches layouts 2 and 3 except for the name. Here it comes
                                    // from raw column 10 and is padded to 30 with 'B' through
                                    // Funcion.RPad, instead of the space-padded column 7.
                                    if (iTipoProceso == 6)
                                    {
                                        stNota.Append("0200");
                                        stNota.Append("002"); // Cod. Franquisia  AV
                                        stNota.Append("3");
                                        stNota.Append(drDatos.GetValue(2));
                                        stNota.Append(drDatos.GetValue(3));
                                        stNota.Append("052");
                                        stNota.Append(drDatos.GetValue(4));
                                        stNota.Append(drDatos.GetValue(5));
                                        stNota.Append("0".PadLeft(9, '0'));
                                        stNota.Append(drDatos.GetValue(6));
                                        stNota.Append("0".PadLeft(30, '0'));
                                        stNota.Append("0".PadLeft(18, '0'));
                                        stNota.Append(Funcion.RPad(drDatos.GetValue(10).ToString(), 30, 'B'));  //Empleado
                                        stNota.Append(drDatos.GetValue(8));
                                        stNota.Append("0".PadLeft(8, '0'));
                                        stNota.Append("0".PadLeft(20, '0'));
                                    }

                                    #endregion

                                    // Replacement runs on the finished line just before writing,
                                    // and only when Inicializar enabled it.
                                    if (bCterEspeciales)
                                        stNota = prcHerramientas.ReemplazarCaracteresEspeciales(stNota);
                                    // Receives the reader on its current row, so it has to run
                                    // before the next Read moves the reader.
                                    prcHerramientas.GenerarNodoGuia(drDatos);
                                    Consecutivo = prcHerramientas.EscribirLinea(stNota, true, false, Consecutivo);
                                }

                                #region Trailer
                                // Trailer for layouts 2, 3, 5 and 6, written once after the last
                                // row, even when no rows were read. With 2 rows totalling 3500, it
                                // is 03, 000000002, 000000000000003500 and 00. Only layout 2
                                // appends 160 spaces. No GenerarNodoGuia call is made because no
                                // reader row is current.
                                if ((iTipoProceso == 2) || (iTipoProceso == 3) || (iTipoProceso == 5) || (iTipoProceso == 6))
                                {
                                    stNota.Remove(0, stNota.Length);
                                    stNota.Append("03");
                                    stNota.Append(iCantidadRegistros.ToString().PadLeft(9, '0'));
                                    stNota.Append(iValorTotal.ToString().PadLeft(18, '0') + "00");

                                    if (iTipoProceso == 2)
                                    {
                                        stNota.Append(" ".PadLeft(160, ' '));
                                    }
                                    if (bCterEspeciales)
                                        stNota = prcHerramientas.ReemplazarCaracteresEspeciales(stNota);
                                    Consecutivo = prcHerramientas.EscribirLinea(stNota, true, false, Consecutivo);
                                }
                                #endregion
                            }
                        }


                    }
                    #endregion

                    #region Des-Agrupado
                    // Layout 4 writes only grouped lines. Each has one leading space, the account
                    // padded right to 12 and the summed net zero-padded to nine digits, 22
                    // characters in all. It writes no header or trailer and accumulates no totals.
                    if (iTipoProceso == 4)
                    {
                        using (IDbCommand oComando = Motor.CrearCommand())
                        {
                            oComando.CommandText = // NUEVO	
                                     " Select ' '||rpad(lb.numcuenta,12),lpad(sum(sumaingresos-sumaegresos),9,'0') neto " +
                                     " from liquidacionbase_tcl lb,sumaingresosegresos_vicl s,vinculaciondet_tpp vd " +
                                     "where lb.codnomina=" + Motor.CrearParam(oComando, "Liquidacion") +
                                     " and s.codnomina=lb.codnomina " +
                                     "and s.numvinculacion=lb.numvinculacion " +
                                     "and vd.numvinculacion=lb.numvinculacion " +
                                     "and vd.vinculaciondet=lb.vinculaciondet " +
                                     "and exists( select 'X' from grupoprocedenciadet_tcl p,esquemagrupodet_tcl e,bancogrupodet_tcl b " +
                                     "where p.codprocedencia=s.codprocedencia and p.codgrupoprocedencia=" + Motor.CrearParam(oComando, "Procedencias") +
                                     " and e.codesquema=vd.codesquema and e.codesquemagrupo=" + Motor.CrearParam(oComando, "Esquemas") +
                                     " and b.codbanco=lb.codbanco and b.codbancogrupo=" + Motor.CrearParam(oComando, "BancoGrupo") +
                                     ") group by lb.numcuenta";

                            // Same parameter indices as the detail query: 0 liquidation, 1 bank
                            // group, 3 schema group, 4 origin group.
                            Motor.ValorParam(oComando, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(oComando, "BancoGrupo", ResultadoParametro(1));
                            Motor.ValorParam(oComando, "Esquemas", ResultadoParametro(3));
                            Motor.ValorParam(oComando, "Procedencias", ResultadoParametro(4));
                            oComando.Connection = cnBD;

                            using (IDataReader drDatos = oComando.ExecuteReader())
                            {
                                while (drDatos.Read())
                                {
                                    stNota.Remove(0, stNota.Length);

                                    stNota.Append(drDatos.GetValue(0));
                                    stNota.Append(drDatos.GetValue(1));
                                    if (bCterEspeciales)
                                        stNota = prcHerramientas.ReemplazarCaracteresEspeciales(stNota);
                                    prcHerramientas.GenerarNodoGuia(drDatos);
                                    Consecutivo = prcHerramientas.EscribirLinea(stNota, true, false, Consecutivo);
                                }
                            }
                        }
                    }
                    #endregion

                    // Layout 1 totals go into the file only after every line is written. The total
                    // is first multiplied by 100, so 3500 becomes 350000. The widths 15, 4, 14 and
                    // 13 equal the lengths of the '|' runs written in the header, the 006 line (4
                    // and 14) and the 005 line.
                    if (iTipoProceso == 1)
                    {
                        iValorTotal *= 100;
                        prcHerramientas.SobreEscribir(1, iValorTotal.ToString().PadLeft(15, '0').Substring(0, 15));
                        // PadLeft never shortens a string, so Substring keeps the leftmost digits:
                        // a count of 10000 is written as 1000.
                        prcHerramientas.SobreEscribir(2, iCantidadRegistros.ToString().PadLeft(4, '0').Substring(0, 4));
                        prcHerramientas.SobreEscribir(3, iValorTotal.ToString().PadLeft(14, '0').Substring(0, 14));
                        prcHerramientas.SobreEscribir(4, iValorTotal.ToString().PadLeft(13, '0').Substring(0, 13));
                    }

                    // Terminate, insert and Terminado run in this order inside the try. A failure
                    // in any of them leaves the request in Error.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and its full text is stored as the error status. The
                // partial file is not inserted.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection only if it is still open at this point.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Must be called before Ejecutar. It stores the XML, request code and flags in the fields
        /// Ejecutar and ResultadoParametro read, and immediately sets the request status to
        /// Proceso.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            this.bdPeticion = new PeticionBD(this.Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        // 2016/01/27 - Leer Resultado de Parametro del XML
        private object ResultadoParametro(int iIndex)
        {
            // Returns the value of the zero-based iIndex-th Param under PeticionReporte/Params.
            // TipoDato F yields a DateTime parsed from yyyy/MM/dd, and any other type yields the
            // raw text. A missing index or a Cod that is not a decimal throws, and Ejecutar
            // records that as Error.
            decimal iCod;
            object oValor;
            string TipoDato;
            var Xdoc = new XmlDocument();
            Xdoc.LoadXml(sParamXML);
            XmlNode xNodoReporte = Xdoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xNodoParamentro = xNodoReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            iCod = decimal.Parse(xNodoParamentro.SelectSingleNode("Cod").InnerText);
            TipoDato = xNodoParamentro.SelectSingleNode("TipoDato").InnerText.ToString();
            if (TipoDato == "F")
                oValor = DateTime.ParseExact(xNodoParamentro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null); else
                oValor = xNodoParamentro.SelectSingleNode("Valor").InnerText.ToString();
            return oValor;
        }
    }

}
