/*
 * Builds a semicolon-delimited CSV summary of one payroll run, grouped by concept type, and stores
 * it as a flat file tied to a request whose status is updated as work proceeds. Inicializar must
 * run first: it stores the parameter XML, the request code and the output flags that Ejecutar
 * reads. Ejecutar runs one aggregate query, bound to four values that ResultadoParametro takes
 * from that XML. It then streams the rows into a title block, a header and total per group, detail
 * lines and a net line. Finally it closes the file, inserts it against the request and marks the
 * request finished, or marks it as failed if any step throws.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Xml;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    public class NominaResumenV2 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Shared helper that owns the output file: it is opened by inicializarGeneracionArchivo,
        /// written by EscribirLinea and closed by TerminarGeneracionArchivo, in that order.
        /// </summary>
        HerramientasReportes prcHerramientas;
        IDbConnection cnBD;
        PeticionBD bdPeticion;

        /// <summary>
        /// Request code whose status every CambiarEstado call updates; it is 0 until Inicializar
        /// sets it.
        /// </summary>
        long CodPeticion;
        Boolean bCterEspeciales;
        /// <summary>
        /// Passed unchanged to both the file start and the file insert, so both calls see the same
        /// flag.
        /// </summary>
        Boolean bArchivoBase;
        UtilHG Funcion;
        /// <summary>
        /// Raw request XML; ResultadoParametro re-parses it on every call, so it must hold a
        /// PeticionReporte element with a Params list before Ejecutar runs.
        /// </summary>
        string sParamXML = "";
        public NominaResumenV2(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
        }
        /// <summary>
        /// Matches the single-object delegate shape used to start threads or queue thread-pool
        /// work; the argument is ignored.
        /// </summary>
        public void Ejecutar(object o)
        { Ejecutar(); }
        public void Ejecutar()
        {
            string sDelimitador = ";";
            Decimal dContador;
            dContador = 0;
            try
            {

                
                System.Text.StringBuilder sbLinea;
                
                // The connection is disposed by the inner finally, and the outer finally closes it
                // if it is still open, so it is released whether the query, the file writing or
                // the insert fails.
                cnBD = Motor.CrearConnection();
                try
                {
                    prcHerramientas.inicializarGeneracionArchivo("NominaResumenArchivo", "NominaResumenArchivo", bArchivoBase, System.Text.Encoding.UTF8);

                    // Ejecuta Comando y Retorna Lectura

                    cnBD.Open();
                    {
                        IDbCommand cmdBD;


                         using (cmdBD = Motor.CrearCommand(cnBD))
                            {

                            if (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient)
							{
								// Column positions in this SELECT are read by index below: 0
								// payroll code, 6 employee count, 7 value, 9 concept class, 10
								// type label, 11 concept code, 12 concept name, 15 scheme group
								// name, 22 SGP value, 27 RP value. Adding or reordering columns
								// shifts those indexes. The Decode pair sorts rows as INGRESOS,
								// DESCUENTOS, APORTES PATRONO, RECUPERACION PATRONAL, and the loop
								// relies on this order. The cost centre filter is a prefix LIKE,
								// so a value of 12 also matches 120 and 1234.
								cmdBD.CommandText = @"Select Liq.CodNomina,
                                                            PLiq.Nomina,
                                                            (select fechaini from procesoliquidaciondet_tcl where codnomina = " + Motor.CrearParam(cmdBD, "Liquidacion") + @" and rownum = 1) fechaini,
                                                            (select fechafin from procesoliquidaciondet_tcl where codnomina =" + Motor.NombreParam("Liquidacion") + @" and rownum = 1) fechafin,
                                                            Decode(Liq.TipoConcepto,'I','1','D','1','A','2','R','2') as Grupo, Decode(Liq.TipoConcepto,'I','1','D','2','A','1','R','2') as Orden, 
                                                            Count(distinct Liq.CodEmpleado) as numemp,sum(Liq.Valor) as Valor, Liq.TipoConcepto, Liq.ClaseConcepto, 
                                                            Decode(Liq.TipoConcepto,'I','INGRESOS','D','DESCUENTOS','A','APORTES PATRONO','R','RECUPERACION PATRONAL') as Tipo, 
                                                            Liq.CodConcepto, Con.ConCepto, pl.Estado, Ges.CodEsquemaGrupo, Ges.EsquemaGrupo, Gpr.CodGrupoProcedencia, Gpr.GrupoProcedencia,
                                                            ( Select 'Centro de Costo: '||CCo.CentroCosto   From CentroCosto_TPP CCo Where CCo.CodCentroCosto  = " + Motor.CrearParam(cmdBD, "CentroCosto") + @" ||'%' ) as CentroCosto,t.conteo,
                                                            Cal.CodConceptoSGP,Count(distinct decode(Lsgp.Valor,null,0,0,0,Lsgp.CodEmpleado)) as numSgp,sum(Lsgp.Valor) as ValorSgp, Lsgp.TipoConcepto TipoSgp, Lsgp.ClaseConcepto ClaseSgp,
                                                            Cal.CodConceptoRP,Count(distinct decode(Lrp.Valor,null,0,0,0,Lrp.CodEmpleado)) as numRp,sum(Lrp.Valor) as ValorRp, Lrp.TipoConcepto TipoRp, Lrp.ClaseConcepto ClaseRp
                                                            From LiquidacionBase_TCL LiqB 
                                                            inner join Liquidacion_TCL Liq on Liq.CodNomina=Liqb.Codnomina and Liq.NumVinculacion=Liqb.NumVinculacion 
                                                            inner join ProcesoLiquidacion_TCL PLiq on Liq.CodNomina=PLiq.CodNomina
                                                            inner join VinculacionDet_TPP Vd on Vd.Numvinculacion=Liqb.NumVinculacion and Vd.VinculacionDet=Liqb.VinculacionDet 
                                                            inner join ProcesoLiquidacion_TCL pl on Liq.CodNomina=Pl.CodNomina 
                                                            inner join EsquemaGrupoDet_TCL GesD on Vd.CodEsquema=GesD.CodEsquema 
                                                            inner join EsquemaGrupo_TCL Ges on Ges.CodEsquemaGrupo=GesD.CodEsquemaGrupo 
                                                            inner join GrupoProcedenciaDet_TCL GprD on Liq.CodProcedencia=GprD.CodProcedencia 
                                                            inner join GrupoProcedencia_TCL Gpr on Gpr.CodGrupoProcedencia=GprD.CodGrupoProcedencia
                                                            inner join Concepto_TCL Con on Liq.CodConcepto=Con.CodConcepto
                                                            inner join 
                                                            ( Select l.CodNomina,count(distinct l.CodEmpleado) Conteo  From Liquidacion_TCL l,LiquidacionBase_TCL lb,VinculacionDet_TPP vd 
                                                              Where lb.CodNomina=l.CodNomina  And lb.NumVinculacion=l.NumVinculacion  And vd.NumVinculacion=lb.NumVinculacion  And vd.VinculacionDet=lb.VinculacionDet
                                                              And exists(Select 'X' From EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp   Where gp.CodProcedencia=l.CodProcedencia 
                                                               And eg.CodEsquema=vd.CodEsquema   And gp.CodGrupoProcedencia= " + Motor.CrearParam(cmdBD, "Procedencias") + " And eg.CodEsquemaGrupo= " + Motor.CrearParam(cmdBD, "Esquemas") + @")
                                                              And l.TipoConcepto in ('D','I','R')  And vd.CodCentroCosto like " + Motor.NombreParam("CentroCosto") + @" || '%'  group by l.CodNomina
                                                            ) t on t.codnomina=liqb.codnomina
                                                            left join conceptoarealiquidacion_tcl Cal on Liq.CodConcepto=Cal.CodConcepto
                                                            left join Liquidacion_tcl Lsgp on Liq.NUMVINCULACION=Lsgp.NUMVINCULACION and Liq.VINCULACIONDET=Lsgp.VINCULACIONDET and Liq.claseconcepto=Lsgp.claseconcepto and Liq.FECHA=Lsgp.FECHA and Liq.CODPROCEDENCIA=Lsgp.CODPROCEDENCIA and Liq.CODNOMINA=Lsgp.CODNOMINA and Cal.CODCONCEPTOSGP=Lsgp.codconcepto
                                                            left join Liquidacion_tcl Lrp on Liq.NUMVINCULACION=Lrp.NUMVINCULACION and Liq.VINCULACIONDET=Lrp.VINCULACIONDET and Liq.claseconcepto=Lrp.claseconcepto and Liq.FECHA=Lrp.FECHA and Liq.CODPROCEDENCIA=Lrp.CODPROCEDENCIA and Liq.CODNOMINA=Lrp.CODNOMINA and Cal.CODCONCEPTORP=Lrp.codconcepto
                                                            Where Liq.tipoConcepto  in ('D','I', 'A', 'R') and Liq.CodNomina = " + Motor.NombreParam("Liquidacion") + " and Gpr.CodGrupoProcedencia = " + Motor.NombreParam("Procedencias") + " and Ges.CodEsquemaGrupo = " + Motor.NombreParam("Esquemas") + " and Vd.CodCentroCosto LIKE " + Motor.NombreParam("CentroCosto") + @"||'%'
                                                            group by Decode(Liq.TipoConcepto,'I','1','D','1','A','2','R','2'), Decode(Liq.TipoConcepto,'I','1','D','2','A','1','R','2'), Ges.CodEsquemaGrupo, 
                                                            Liq.CODNOMINA,PLiq.Nomina,Liq.TipoConcepto, Liq.CodConcepto, Con.ConCepto, pl.Estado , Ges.EsquemaGrupo, Gpr.CodGrupoProcedencia, Gpr.GrupoProcedencia, Liq.ClaseConcepto,
                                                            t.conteo,Cal.CodConceptoSGP,Lsgp.TipoConcepto, Lsgp.ClaseConcepto, Cal.CodConceptoRP, Lrp.TipoConcepto, Lrp.ClaseConcepto
                                                            ORDER BY Grupo ASC,orden ASC,TipoConcepto ASC,ClaseConcepto Desc,Concepto ASC";
							}
                                     // Parameters 0 to 3 of the request XML bind, in order, the
                                     // payroll code, origin group, scheme group and cost centre
                                     // prefix. The names match those created with CrearParam
                                     // inside the SQL text.
                                     Motor.ValorParam(cmdBD, "Liquidacion", ResultadoParametro(0));
									 Motor.ValorParam(cmdBD, "Procedencias", ResultadoParametro(1));
									 Motor.ValorParam(cmdBD, "Esquemas", ResultadoParametro(2));
									 Motor.ValorParam(cmdBD, "CentroCosto", ResultadoParametro(3));
									 // The timeout is measured in seconds, which allows the
									 // aggregate query to run long.
									 cmdBD.CommandTimeout = 1000;

                                   
                                    using (IDataReader dr = cmdBD.ExecuteReader())
                                    {
                                        sbLinea = new System.Text.StringBuilder();

                                        // The Sub totals accumulate across the whole report and
                                        // feed only the NETO line; the unprefixed dgranTotal, Sgp
                                        // and Rp hold the current group's sums and are reset at
                                        // each group change.
                                        Decimal dgranTotalSubIng = 0;
                                        Decimal dgranTotalSubDesc = 0;
                                        // Holds the type label of the previous row; it is empty
                                        // before the first row, which stops a TOTAL line from
                                        // being written before any group exists.
                                        String vGrupo1 = String.Empty;
                                        Decimal dgranTotal = 0;
                                        Decimal dgranTotalSgp = 0;
                                        Decimal dgranTotalRp = 0;
                                        Decimal dgranTotalSubSgp = 0;
                                        Decimal dgranTotalSubDescSgp = 0;
                                        Decimal dgranTotalSubRp = 0;
                                        Decimal dgranTotalSubDescRp = 0;

                                        Int32 iFila = 0;

                                        while (dr.Read())
                                        {
                                            iFila++;


                                            // Column 10 is the type label, for example INGRESOS,
                                            // and a change in it marks a new group.
                                            String _codgrupo1 = dr.GetValue(10).ToString();

                                            if (iFila.Equals(1))
                                            {
                                                // The title block is written once, from the first
                                                // row, because payroll code, scheme group name and
                                                // period are the same on every row of this query.
                                                sbLinea.Append(sDelimitador + "SECRETARÍA DE ENTIDAD EJEMPLO");
                                                sbLinea.Append("\n");
                                                sbLinea.Append(sDelimitador + "Nómina Resumen por Fuente de Financiación");
                                                sbLinea.Append("\n");
                                                sbLinea.Append("ÁREA DE NÓMINA: ");
                                                sbLinea.Append(sDelimitador + dr.GetValue(15).ToString() + sDelimitador+sDelimitador+sDelimitador+sDelimitador+sDelimitador + System.DateTime.Today.ToString());
                                                sbLinea.Append("\n");
                                                sbLinea.Append("CODNOMINA: ");
                                                sbLinea.Append(sDelimitador + dr.GetValue(0).ToString() + sDelimitador);
                                                sbLinea.Append("\n");
                                                sbLinea.Append("PERIODO: ");
                                                // Builds the period from the start day, the end day,
                                                // the Spanish month name of the end date from
                                                // DefineMes and the end year. Both dates must be
                                                // non-null or GetDateTime throws and the request
                                                // ends in Error.
                                                sbLinea.Append(sDelimitador + "Del " + dr.GetDateTime(dr.GetOrdinal("FECHAINI")).Day.ToString() + " al " + dr.GetDateTime(dr.GetOrdinal("FECHAFIN")).Day.ToString() + " de " + DefineMes(dr.GetDateTime(dr.GetOrdinal("FECHAFIN")).Month) + " de " + dr.GetDateTime(dr.GetOrdinal("FECHAFIN")).ToString("yyyy") + sDelimitador);
                                                sbLinea.Append("\n");
                                                // ReemplazarCaracteresEspeciales may return a
                                                // different builder, so sbLinea is reassigned and
                                                // every later Clear and Append uses the returned
                                                // one.
                                                if (bCterEspeciales) sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                                prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                                            }

                                            dContador++;
                                            // The status is updated on rows 1, 500, 1000 and so
                                            // on, which limits status writes on large results.
                                            if (dContador == 1 || dContador % 500 == 0)
                                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dContador.ToString());

                                            // When the group changes, the finished group's TOTAL
                                            // line is written before the new group's header. The
                                            // per-group sums are then cleared, before the current
                                            // row's values are added further down.
                                            if (_codgrupo1 != vGrupo1 && vGrupo1 != String.Empty)
                                            {

                                                sbLinea.Clear();
                                                sbLinea.Append(sDelimitador);
                                                sbLinea.Append("TOTAL " + vGrupo1 + sDelimitador + sDelimitador+sDelimitador);
                                                sbLinea.Append(dgranTotal.ToString()+sDelimitador);
                                                sbLinea.Append(dgranTotalSgp.ToString()+sDelimitador);
                                                sbLinea.Append(dgranTotalRp.ToString()+sDelimitador);
                                                sbLinea.Append("\n");
                                                 if (bCterEspeciales) sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                                 prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                                               
                                                dgranTotal = 0;
                                                dgranTotalSgp = 0;
                                                dgranTotalRp = 0;

                                                sbLinea.Clear();

                                            }
                                            // NETO is written only when leaving DESCUENTOS for a
                                            // later group. For example, ingresos of 1000 and
                                            // descuentos of 250 print 750, and the same difference
                                            // is taken for the SGP and RP columns.
                                            if (vGrupo1 == "DESCUENTOS" && _codgrupo1!=vGrupo1)
                                            { 
                                                sbLinea.Clear();
                                                sbLinea.Append(sDelimitador);
                                                sbLinea.Append("NETO"+sDelimitador+sDelimitador+sDelimitador);

                                                sbLinea.Append((dgranTotalSubIng - dgranTotalSubDesc).ToString()+sDelimitador);
                                                sbLinea.Append((dgranTotalSubSgp - dgranTotalSubDescSgp).ToString()+sDelimitador);
                                                sbLinea.Append((dgranTotalSubRp - dgranTotalSubDescRp).ToString()+sDelimitador);
                                                sbLinea.Append("\n");
                                                
                                                if (bCterEspeciales) sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                                prcHerramientas.EscribirLinea(sbLinea, true, false, 0);

                                                sbLinea.Clear();
                                            }
                                             
                                            // The new group's header has seven captions matching
                                            // the seven detail fields, and the group label fills
                                            // the column over the concept code.
                                            if (_codgrupo1 != vGrupo1 )
                                            {
                                                sbLinea.Clear();
                                                sbLinea.Append("FUNCIONARIOS"+sDelimitador);
                                                sbLinea.Append("CLASE CONCEPTO" + sDelimitador);
                                                sbLinea.Append( dr.GetValue(10).ToString()+sDelimitador);
                                                sbLinea.Append("DESCRIPCIÓN"+sDelimitador);
                                                sbLinea.Append("TOTAL" + sDelimitador);
                                                sbLinea.Append("SGP" + sDelimitador);
                                                sbLinea.Append("RP" + sDelimitador);
                                                if (bCterEspeciales) sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                                prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                                            }
                                            sbLinea.Clear();
                                            // A detail line holds employee count, concept class,
                                            // concept code, concept name, value, SGP value and RP
                                            // value, each followed by the delimiter.
                                            sbLinea.Append(dr.GetValue(6) != null ? dr.GetValue(6) + sDelimitador : ""+sDelimitador);  
                                            sbLinea.Append(dr.GetValue(9) != null ? dr.GetValue(9) + sDelimitador : ""+sDelimitador);
                                            sbLinea.Append(dr.GetValue(11) != null ? dr.GetValue(11) + sDelimitador : ""+sDelimitador); 
                                            sbLinea.Append(dr.GetValue(12) != null ? dr.GetValue(12) + sDelimitador : ""+sDelimitador); 
                                            sbLinea.Append(dr.GetValue(7) != null ? dr.GetValue(7) + sDelimitador : ""+sDelimitador);
                                            sbLinea.Append(dr.GetValue(22) != null ? dr.GetValue(22) + sDelimitador : ""+sDelimitador);
                                            sbLinea.Append(dr.GetValue(27) != null ? dr.GetValue(27) + sDelimitador : ""+sDelimitador);

                                            // Only INGRESOS and DESCUENTOS rows feed the NETO
                                            // sums; rows of the employer groups count only toward
                                            // their own group TOTAL.
                                            if (dr.GetValue(10).ToString() == "INGRESOS")
                                            {
                                                // A database null turns into empty text, which is
                                                // counted as 0; otherwise the text is parsed as a
                                                // decimal.
                                                dgranTotalSubIng += (String.IsNullOrEmpty(dr.GetValue(7).ToString()) ? 0 : decimal.Parse((dr.GetValue(7).ToString())));
                                                dgranTotalSubSgp += (String.IsNullOrEmpty(dr.GetValue(22).ToString()) ? 0 : decimal.Parse((dr.GetValue(22).ToString())));
                                                dgranTotalSubRp += (String.IsNullOrEmpty(dr.GetValue(27).ToString()) ? 0 : decimal.Parse((dr.GetValue(27).ToString())));
                                            }
                                            if (dr.GetValue(10).ToString() == "DESCUENTOS")
                                            {

                                                dgranTotalSubDesc += (String.IsNullOrEmpty(dr.GetValue(7).ToString()) ? 0 : decimal.Parse((dr.GetValue(7).ToString())));
                                                dgranTotalSubDescSgp += (String.IsNullOrEmpty(dr.GetValue(22).ToString()) ? 0 : decimal.Parse((dr.GetValue(22).ToString())));
                                                dgranTotalSubDescRp += (String.IsNullOrEmpty(dr.GetValue(27).ToString()) ? 0 : decimal.Parse((dr.GetValue(27).ToString())));
                                            }

                                            // The label is stored after the change checks above
                                            // and before this row's values are added, so the
                                            // values land in the new group's freshly reset sums.
                                            vGrupo1 = dr.GetValue(10).ToString();
                                            
                                            dgranTotal += (String.IsNullOrEmpty(dr.GetValue(7).ToString()) ? 0 : decimal.Parse((dr.GetValue(7).ToString())));
                                            dgranTotalSgp += (String.IsNullOrEmpty(dr.GetValue(22).ToString()) ? 0 : decimal.Parse((dr.GetValue(22).ToString())));
                                            dgranTotalRp += (String.IsNullOrEmpty(dr.GetValue(27).ToString()) ? 0 : decimal.Parse((dr.GetValue(27).ToString())));
                    
                                            if (bCterEspeciales) sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                            prcHerramientas.EscribirLinea(sbLinea, true, false, 0);

                                      
                                           


                                        }
                                       
                                 

                                        // The last group has no following row to trigger its
                                        // TOTAL, so it is written after the loop. If the query
                                        // returns no rows, this is the only line written: TOTAL
                                        // with zero amounts and no title.
                                        sbLinea.Clear();
                                        sbLinea.Append(sDelimitador);
                                        sbLinea.Append("TOTAL " + vGrupo1 + sDelimitador + sDelimitador+sDelimitador);
                                        sbLinea.Append(dgranTotal.ToString()+sDelimitador);
                                        sbLinea.Append(dgranTotalSgp.ToString()+sDelimitador);
                                        sbLinea.Append(dgranTotalRp.ToString()+sDelimitador);
                                        sbLinea.Append("\n");
                                        if (bCterEspeciales) sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                        prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                                        
                                         
                                       
                                            
                                       



                                    }
                                        
                            }



                        // Each step is preceded by a status update, so the request shows how far
                        // the process got until it is marked Terminado.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                        prcHerramientas.TerminarGeneracionArchivo();

                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                        // The file must already be closed by TerminarGeneracionArchivo before it
                        // is inserted as CSV for this request.
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "CSV", null);

                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

                    }
                    

                }
                finally { if (cnBD != null) cnBD.Dispose(); }
            }
            catch (Exception ex)
            {

                // Any failure, including XML, parsing or query errors, is logged, and the full
                // exception text is stored as the request status in Error state, so the exception
                // does not reach the caller.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally { if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close(); }
        }

        /// <summary>
        /// Maps 1 to 12 to Spanish month names and returns an empty string for any other number.
        /// </summary>
        public string DefineMes(int dMes) { 
        
         if (dMes == 1)
                                return "Enero";
        else if (dMes == 2)
                                return "Febrero";
        else if (dMes == 3)
                                return "Marzo";
        else if (dMes == 4)
                                return "Abril";
        else if (dMes == 5)
                                return "Mayo";
        else if (dMes == 6)
                                return "Junio";
        else if (dMes == 7)
                                return "Julio";
        else if (dMes == 8)
                                return "Agosto";
        else if (dMes == 9)
                                return "Septiembre";
        else if (dMes == 10)
                                return "Octubre";
        else if (dMes == 11)
                                return "Noviembre";
        else if (dMes == 12)
                                return "Diciembre";
        else return "";
        }
        /// <summary>
        /// Must run before Ejecutar, since it supplies the parameter XML, request code and flags.
        /// It sets the request to Proceso with a starting message.
        /// </summary>
        public void Inicializar(String ParamXML, long pCodPeticion, Boolean CterEspeciales, Boolean ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// Reads the Param at position iIndex, counting from 0, under PeticionReporte/Params. A
        /// TipoDato of F returns a DateTime parsed as yyyy/MM/dd, and any other type returns the
        /// Valor text as a string.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            //Da respuesta  a los paraettros pertinentes
            decimal iCod;
            object vValor;
            string vTipoDato;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(sParamXML);
            // Only the first PeticionReporte element is read. If it, Params or the indexed Param
            // is absent, a null reference is thrown and Ejecutar's catch records it.
            XmlNode Root = (xmlDoc.GetElementsByTagName("PeticionReporte"))[0];
            XmlNode RootParams = (Root.SelectSingleNode("Params")).SelectNodes("Param")[iIndex];

            // Cod must parse as a decimal, otherwise this throws before the value is read.
            iCod = decimal.Parse(RootParams.SelectSingleNode("Cod").InnerText);
            vTipoDato = RootParams.SelectSingleNode("TipoDato").InnerText.ToString();
            if (vTipoDato == "F")
                vValor = DateTime.ParseExact(RootParams.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                vValor = RootParams.SelectSingleNode("Valor").InnerText.ToString();

            return vValor;
        }

    }
}
