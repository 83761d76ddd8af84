/*
 * Writes an employee's evaluated formula rows as liquidation records and converts formula
 * expressions from infix text to postfix tokens. GuardarLiquidacion walks the formula table in
 * discount-priority order and merges in pending adjustment rows by the same priority. For every
 * deduction it checks that net income stays at or above a limit, throws or queues a warning when
 * it would not, and inserts accepted rows through bdLiq. GuardarLiquidacionRetroActivo follows the
 * same path but writes the difference between current and historical values. Both share the
 * running totals dTotalIngresos/dTotalEgresos, the Errores list and the message counter
 * iSecMensaje, and write Errores out as messages only after all rows are inserted. The FormulaX
 * helpers read values from dtFormulas, and InfixToPostfix is a shunting-yard parser that marks
 * variables, functions, string literals and unary minus with prefix characters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.PP.Modelo;

namespace EvbeLio.CL.Proceso
{
    public partial class EvaluadorPrc : BasePrc
    {
        //Preocesos de Grabado

        private void GuardarLiquidacion() 
        {
            // Reused first for the formula loop and later for the loop that writes Errores out as
            // messages.
            int i;
            // Shared by adjustment rows and formula rows and incremented on each insert, so
            // numbers follow insertion order: two early adjustments and then one concept get 0, 1
            // and 2.
            int iSecNovedad=0; //secuencia de la liquidacion
            // Reset to true for each row and set to false only when a deduction fails the limit
            // check, which skips that row's insert.
            bool bLiq; //esta o no liquidado
            // Filled by ClaveLiquidacion just before each insert and passed to
            // InsertarLiquidacion.
            string sSecLiquidacion="";
            // Filled by reference in AsignarSecuencia; when a row's TipoNovedad is neither "P" nor
            // "O" they keep the values from the previous concept.
            object oSecuenciaNovPeriodica = null;
            object oSecuenciaNovOcasional = null;
            
            // Start as DBNull so a concept without a base concept is stored with database nulls
            // for the base code and base value.
            object oCodFormulaBase = DBNull.Value;
            object oValorBase = DBNull.Value;

            //objetos
            FormulaLiqDs.FormulacionRow dr;
            // dvReajusteOrdenado stays null when there are no adjustments; each use is guarded by
            // bHayReajuste.
            DataView dvFormula=null;
            DataView dvReajusteOrdenado=null;
            LiquidacionDs.NovReajusteRow drReaj;
            LiquidacionDs.NovPeriodicaRow drFilaNP;
            // Cursor into the sorted adjustment view, shared by the merge loop and the trailing
            // loop so that no adjustment is inserted twice.
            int iReajuste=0;

            //verificar limite
            if(bAplicarDobleLimite)
            {
                // The date is needed only under the double limit, because
                // ConfigurarLimiteDeduccion compares against dtFechaAplicacionLimite only in that
                // case.
                try
                {
                    // The source is the text field sFechaAplicacionLimite, which the error message
                    // below expects in yyyy/MM/dd form.
                    dtFechaAplicacionLimite = Convertir.FechaNeutralALocal(sFechaAplicacionLimite);
                }
                catch
                {
                    // A conversion failure of any kind stops the whole liquidation with an
                    // ApplicationException.
                    throw new System.ApplicationException(string.Format("Error convirtiendo {0} (yyyy/MM/dd) a fecha para Aplicacion Limite",dtFechaAplicacionLimite));
                }
            }
            //Los limites estan cargados en FormulaValor otros conceptos no deben afectar (reales se cargan depues de los reajustes)
            if(FormulaCalculada(CS_LIMND)) dLimND += FormulaValor(CS_LIMND);
            // The limits are added with +=, so they build on whatever dLimND/dLimND2 already hold;
            // FormulaCalculada counts a zero value as calculated.
            if(FormulaCalculada(CS_LIMND2)) dLimND2 += FormulaValor(CS_LIMND2);

            ((DataTable)bdLiq.TablaFormulacion).EndLoadData();

            //Recorrer tabla FormulaciÓn
            if (iCodProceso == enumProcesoL.Reversion)
                dvFormula = new DataView((DataTable)bdLiq.TablaFormulacion, "Valor <> 0", "PrioridadDescuento,PrioridadDescuento2", DataViewRowState.CurrentRows);
            else
                dvFormula = new DataView((DataTable)bdLiq.TablaFormulacion, "Valor <> 0 or CodConcepto = 'DIASL'", "PrioridadDescuento,PrioridadDescuento2", DataViewRowState.CurrentRows);

            // Adjustments are sorted by the same PrioridadDescuento key as the formula view, so
            // the two ordered sequences can be merged in one pass.
            if (bHayReajuste)
                dvReajusteOrdenado = new DataView(bdLiq.dsLiquidacion.Tables["NovReajuste"], "", "PrioridadDescuento", DataViewRowState.CurrentRows);

            // The formula view drops zero-valued rows, except that outside reversion the DIASL
            // concept is kept even at zero; rows come in PrioridadDescuento then
            // PrioridadDescuento2 order, so the limit check sees higher-precedence deductions
            // first.
            for (i = 0; i < dvFormula.Count; i++)
            {

                // The view holds typed formula rows, so the cast gives access to Valor,
                // TipoConcepto and the priority columns.
                dr = (FormulaLiqDs.FormulacionRow)dvFormula[i].Row;

                // Once the last adjustment has been used, bHayReajuste turns false and this merge
                // block is skipped for the remaining concepts.
                if (bHayReajuste)
                {
                    //vuelca los reajustes (con valor) con prioridad menor que el concepto
                    while (true)
                    {
                        // Reads the adjustment at the cursor, which still points at the first one
                        // not yet inserted.
                        drReaj = (LiquidacionDs.NovReajusteRow)dvReajusteOrdenado[iReajuste].Row;
                        // Adjustments with equal priority go before the concept. With concept
                        // priority 10 and adjustments 5, 10 and 12, both 5 and 10 are inserted
                        // here and 12 waits for a later concept or the trailing loop.
                        if (drReaj.PrioridadDescuento > dr.PrioridadDescuento) break; //reajuste no preceden
                        // Each adjustment starts as insertable; only a failed deduction check
                        // clears the flag.
                        bLiq = true;

                        //Calculo Totales
                        if (drReaj.TipoConcepto == "I") dTotalIngresos += drReaj.Valor;

                        // Income rows are added without any check; only deductions must keep net
                        // income (ingresos minus egresos) at or above the chosen limit.
                        if (drReaj.TipoConcepto == "D")
                        {
                            //verificar doble limite
                            dLimiteRevisar = ConfigurarLimiteDeduccion(bAplicarDobleLimite,drReaj.CodConcepto); 
                            // Example: ingresos 1000, egresos 600, deduction 300, limit 200 gives
                            // 1000 - 900 = 100, which is below 200, so the deduction is rejected.
                            if (dTotalIngresos - (dTotalEgresos + drReaj.Valor) < dLimiteRevisar)
                            {
                                // Deductions whose priority is at or below
                                // dPrioridadDescuentoError are mandatory, so a failure aborts the
                                // liquidation instead of only warning.
                                if (drReaj.PrioridadDescuento <= dPrioridadDescuentoError) throw new System.ApplicationException(string.Format("El descuento {0} de valor {1}  no pudo ser aplicado, Limite={2}. Revise y vuelva a liquidar.", drReaj.CodConcepto, drReaj.Valor, dLimiteRevisar));
                                //ver si se cargan errores
                                bLiq = false;
                                // Other failing deductions are skipped with an "S" entry in
                                // Errores. Egresos is left unchanged, so a later and smaller
                                // deduction can still fit.
                                Errores.Add(new ErrorEval("S", dCodEmpleado, drReaj.CodConcepto, dCodEsquema, iCodFormulaGrupo, string.Format("Precaucion. Concepto no procesado por descuento negativo I={0} E={1} V={2} Limite={3}", dTotalIngresos, dTotalEgresos, drReaj.Valor, dLimiteRevisar)));
                            }
                            else
                            {
                                // Only accepted deductions raise egresos, so the next limit check
                                // uses the amount actually deducted.
                                dTotalEgresos += drReaj.Valor;
                            }
                        }

                        //LIQUIDACION
                        if (bLiq)
                        {
                            // The key is built from concept, occurrence date, procedencia, nómina
                            // and value.
                            sSecLiquidacion = ClaveLiquidacion(drReaj.CodConcepto, drReaj.FechaOcurrencia, iCodProcedencia, sCodNomina, drReaj.Valor);
                            // Adjustment rows keep their own ClaseConcepto, use the value as both
                            // valor and base, start in state "P", and are stored without
                            // base-concept data.
                            bdLiq.InsertarLiquidacion(drReaj.CodConcepto,                                                //Codigo Concepto
                                                    drReaj.FechaOcurrencia,                                              //Fecha
                                                    dCodEsquema,                                                         //Esquema
                                                    iCodProcedencia,                                                     //Procedencia
                                                    sCodNomina,                                                          //Nomina 
                                                    iSecNovedad++,                                                       //iSecLiq
                                                    dVinculacionDet,                                                     //Vinculación Detalle
                                                    drReaj.ClaseConcepto,                                                //ClaseLiq
                                                    drReaj.TipoConcepto,                                                 //TipoLiq
                                                    iCodProceso,                                                         //Proceso
                                                    drReaj.Valor,                                                        //Valor
                                                    drReaj.Valor,                                                        //Base
                                                    dtFechaNomina,                                                       //FechaNom
                                                    dtFechaIniLiq,
                                                    "P",                                                                   //Estado
                                                    sSecLiquidacion,
                                                    drVinculacionDet.CodCentroCosto);

                            // Only deductions that were actually inserted add to the saldo, and
                            // only when bAcumularSaldo is set.
                            if (bAcumularSaldo && drReaj.TipoConcepto == "D") 
                                AcumularValorSaldo(drReaj.CodConcepto, drReaj.Valor);
                        }

                        // Moves to the next adjustment whether or not this one was inserted, so a
                        // rejected adjustment is never retried.
                        iReajuste++;
                        // Past the last adjustment, clearing bHayReajuste ends merging for later
                        // concepts and also skips the trailing loop.
                        if (iReajuste > dvReajusteOrdenado.Count - 1)
                        {
                            bHayReajuste = false;
                            break;
                        }
                    }
                }

                // The concept row goes through the same income/deduction rules as the adjustments
                // merged before it.
                bLiq = true;

                //Calculo Totales
                if (dr.TipoConcepto == "I") dTotalIngresos += dr.Valor;

                if (dr.TipoConcepto == "D")
                {
                    // Each deduction concept may get a different limit, depending on the
                    // double-limit rules in ConfigurarLimiteDeduccion.
                    dLimiteRevisar = ConfigurarLimiteDeduccion(bAplicarDobleLimite,dr.CodConcepto);
                    if (dTotalIngresos - (dTotalEgresos + dr.Valor) < dLimiteRevisar)
                    {
                        // Same mandatory-priority rule as for adjustments: a failure here throws
                        // and stops the liquidation.
                        if (dr.PrioridadDescuento <= dPrioridadDescuentoError) throw new System.ApplicationException(string.Format("El descuento {0} de valor {1} no pudo ser aplicado. Limite={2}. Revise y vuelva a liquidar.", dr.CodConcepto, dr.Valor, dLimiteRevisar));                        
                        //ver si se cargan errores
                        bLiq = false;
                        // The warning records the totals at the moment of rejection, which lets a
                        // reader see how much room was left.
                        Errores.Add(new ErrorEval("S", dCodEmpleado, dr.CodConcepto, dCodEsquema, iCodFormulaGrupo, string.Format("Precaucion. Concepto no procesado por descuento negativo I={0} E={1} V={2} Limite={3} ",dTotalIngresos,dTotalEgresos,dr.Valor,dLimiteRevisar)));
                    }
                    else
                    {
                        dTotalEgresos += dr.Valor;
                    }
                }
                // Only accepted rows reach this point; rejected deductions produce no liquidation
                // record at all.
                if (bLiq)
                {
                    //si ahora se esta almacenando la base para la reversion
                    //buscar si tiene concepto BASECA que tenga valor 
                    oValorBase = DBNull.Value;
                    // CodConceptoBase yields DBNull when the concept has no base. If it does have
                    // one, that base must have a non-null, non-zero value in dtFormulas or the
                    // liquidation stops.
                    oCodFormulaBase = bdLiq.CodConceptoBase(dr.CodConcepto);
                    if (oCodFormulaBase != (object)DBNull.Value)
                        if (FormulaConValor(oCodFormulaBase.ToString())) oValorBase = FormulaValor(oCodFormulaBase.ToString());
                        else throw new System.ApplicationException(string.Format("El concepto base {0} del concepto {1} no se encuentra liquidado. Revise y vuelva a liquidar.", oCodFormulaBase.ToString(),dr.CodConcepto )); 

                    // The key uses dr.Fecha here, while adjustment rows use FechaOcurrencia.
                    sSecLiquidacion = ClaveLiquidacion(dr.CodConcepto, dr.Fecha, iCodProcedencia, sCodNomina, dr.Valor);
                    sCodConcepto = dr.CodConcepto;
                    // Refreshes the periodic/occasional sequence pair from the row's TipoNovedad
                    // before the insert.
                    AsignarSecuencia(dr, ref oSecuenciaNovPeriodica, ref oSecuenciaNovOcasional);
                    // Formula rows are always stored as class "VN". They pass DBNull in the
                    // position after the cost centre, followed by the base concept and base value
                    // found above.
                    bdLiq.InsertarLiquidacion(dr.CodConcepto,					    //Codigo Concepto
                                            dr.Fecha,						    //Fecha
                                            dCodEsquema,					    //Esquema
                                            iCodProcedencia,				    //Procedencia
                                            sCodNomina,						    //Nomina 
                                            iSecNovedad++,					    //iSecLiq
                                            dVinculacionDet,				    //Vinculación Detalle
                                            "VN",						        //ClaseLiq
                                            dr.TipoConcepto,				    //TipoLiq
                                            iCodProceso,					    //Proceso
                                            dr.Valor,						    //Valor
                                            dr.Valor,						    //Base
                                            dtFechaNomina,					    //FechaNom
                                            dtFechaIniLiq,
                                            "P",							    //Estado
                                            sSecLiquidacion,
                                            drVinculacionDet.CodCentroCosto,
                                            System.DBNull.Value,
                                            oCodFormulaBase,
                                            oValorBase);

                    // As with adjustments, only accepted deduction concepts add to the saldo.
                    if (bAcumularSaldo && dr.TipoConcepto == "D")
                        AcumularValorSaldo(dr.CodConcepto, dr.Valor);

                    // dValorTotalTP is a shared field and is reset to zero after each inserted
                    // concept.
                    dValorTotalTP = 0;
                }
            }

            //Mensaje sobre Liquidacion Neta
            if (dTotalIngresos - dTotalEgresos == 0)
            {
                // The message number comes from MaxSecuenciaMensaje for this process and nómina,
                // and the message is written only when net pay comes to exactly zero.
                decimal iCodMensaje = bdLiq.MaxSecuenciaMensaje(iCodProceso, sCodNomina);
              // A failed insert of this informative message is swallowed, so it never stops the
              // liquidation.
              try
                {
                    bdLiq.InsertarMensaje(iCodProceso,iCodMensaje, "P", sMensajeNeto,sCodNomina,"");
		            // Moves the shared message counter forward, and that counter numbers the
		            // warnings written at the end of the method.
		            iSecMensaje++;
                }
                catch (Exception)
                {
                    //Puede que el mensaje exceda el tamaño permitido
                }
            }

            // Reached when adjustments remain after the last concept, either because they all have
            // higher priority than every concept or because the formula view was empty. They are
            // inserted with the same rules and the totals carried over.
            if (bHayReajuste) {
                //salio antes de procesar todos los reajustes o no tenia ningun concepto en la formula con en MesLiq el esquema
                //vuelca los reajustes (con valor) restantes
                while (true)
                {
                    // Continues from the cursor left by the merge loop.
                    drReaj = (LiquidacionDs.NovReajusteRow)dvReajusteOrdenado[iReajuste].Row;
                    // Each remaining adjustment is handled alone; the outcome of an earlier row
                    // does not carry over.
                    bLiq = true;

                    //Calculo Totales
                    if (drReaj.TipoConcepto == "I") dTotalIngresos += drReaj.Valor;

                    // The limit check works on the totals built from every concept and adjustment
                    // inserted before this point.
                    if (drReaj.TipoConcepto == "D") {
                        //verificar doble limite                        
                        dLimiteRevisar = ConfigurarLimiteDeduccion(bAplicarDobleLimite,drReaj.CodConcepto); 
                        // The same net-income rule applies: example ingresos 500, egresos 400,
                        // deduction 50, limit 100 gives 50, which is below 100, so the deduction
                        // is rejected.
                        if (dTotalIngresos - (dTotalEgresos + drReaj.Valor) < dLimiteRevisar){
                            // Mandatory deductions still abort here, even after all the concepts
                            // have been written.
                            if (drReaj.PrioridadDescuento <= dPrioridadDescuentoError) throw new System.ApplicationException(string.Format("El descuento {0} de valor {1} no pudo ser aplicado. Limite={2}. Revise y vuelva a liquidar.", drReaj.CodConcepto, drReaj.Valor, dLimiteRevisar));                        
                            //ver si se cargan errores
                            bLiq = false;
                            // Non-mandatory failures are queued and then written out by the loop
                            // at the end of the method.
                            Errores.Add(new ErrorEval("S", dCodEmpleado, drReaj.CodConcepto, dCodEsquema, iCodFormulaGrupo, string.Format("Precaucion. Concepto no procesado por descuento negativo I={0} E={1} V={2} Limite={3} ", dTotalIngresos, dTotalEgresos, drReaj.Valor, dLimiteRevisar)));
                        }
                        else
                        {
                            // Accepted deductions raise egresos for the next remaining adjustment.
                            dTotalEgresos += drReaj.Valor;
                        }
                    }

                    //LIQUIDACION
                    if (bLiq)
                    {
                        // The key is built the same way as for the adjustments merged earlier.
                        sSecLiquidacion = ClaveLiquidacion(drReaj.CodConcepto, drReaj.FechaOcurrencia, iCodProcedencia, sCodNomina, drReaj.Valor);
                        // The insert call matches the one in the merge loop, so adjustment records
                        // look the same whichever loop writes them.
                        bdLiq.InsertarLiquidacion(drReaj.CodConcepto,                                                //Codigo Concepto
                                                drReaj.FechaOcurrencia,                                              //Fecha
                                                dCodEsquema,                                                         //Esquema
                                                iCodProcedencia,                                                     //Procedencia
                                                sCodNomina,                                                          //Nomina 
                                                iSecNovedad++,                                                       //iSecLiq
                                                dVinculacionDet,                                                     //Vinculación Detalle
                                                drReaj.ClaseConcepto,                                                //ClaseLiq
                                                drReaj.TipoConcepto,                                                 //TipoLiq
                                                iCodProceso,                                                         //Proceso
                                                drReaj.Valor,                                                        //Valor
                                                drReaj.Valor,                                                        //Base
                                                dtFechaNomina,                                                       //FechaNom
                                                dtFechaIniLiq,
                                                "P",                                                                   //Estado
                                                sSecLiquidacion,
                                                drVinculacionDet.CodCentroCosto);

                        // The saldo is accumulated only for inserted deductions when
                        // bAcumularSaldo is set.
                        if (bAcumularSaldo && drReaj.TipoConcepto == "D") 
                            AcumularValorSaldo(drReaj.CodConcepto, drReaj.Valor);
                    }
                    
                    // The cursor always advances, so this loop ends after the last row.
                    iReajuste++;
                    // Clearing bHayReajuste here marks every adjustment as consumed.
                    if (iReajuste > dvReajusteOrdenado.Count - 1)
                    {
                        bHayReajuste = false;
                        break;
                    }
                }
            }

            // The formula view is released once every row has been handled.
            dvFormula.Dispose();dvFormula=null;
            // The adjustment view is disposed only while bHayReajuste is still true, and the loops
            // above set that flag to false after the last adjustment.
            if (bHayReajuste){ dvReajusteOrdenado.Dispose();dvReajusteOrdenado=null;}

            // Warnings are written only after all inserts, each as "[concept]text" with the next
            // iSecMensaje; Errores is read here but not cleared.
            for (i = 0; i < Errores.Count; i++) {
                // Each entry is an ErrorEval that supplies Tipo, CodConcepto and Error for the
                // message.
                ErrorEval de=(ErrorEval)Errores[i];
                bdLiq.InsertarMensaje(iCodProceso, iSecMensaje++, de.Tipo, string.Format("[{0}]{1}",de.CodConcepto, de.Error),sCodNomina,"");
            }
        }

        /// <summary>
        /// Copies the row's SecuenciaNovedad into the periodic slot for TipoNovedad "P" or the
        /// occasional slot for "O", and sets the other slot to DBNull; any other type leaves both
        /// slots as they were.
        /// </summary>
        private void AsignarSecuencia(FormulaLiqDs.FormulacionRow drFila,
                                                        ref object SecuenciaNovPeriodica,
                                                        ref object SecuenciaNovOcasional)
        {
            if (drFila.TipoNovedad != null)
            {
                if (drFila.TipoNovedad == "P")
                {
                    SecuenciaNovPeriodica = drFila.SecuenciaNovedad;
                    SecuenciaNovOcasional = DBNull.Value;
                }
                else if (drFila.TipoNovedad == "O")
                {
                    SecuenciaNovPeriodica = DBNull.Value;
                    SecuenciaNovOcasional = drFila.SecuenciaNovedad;
                }
            }
        }

        /// <summary>
        /// Returns dLimND2 only when the double limit is on, the concept counts as libranza, and
        /// its radication date is strictly later than dtFechaAplicacionLimite; otherwise it returns
        /// dLimND. A radication date equal to the application date therefore still uses dLimND.
        /// </summary>
        private decimal ConfigurarLimiteDeduccion(bool bAplicarDobleLimite, string CodConcepto)
        {
            if (bAplicarDobleLimite ){
                if (EsConceptoLibranza(CodConcepto))
                {
                    if (FechaRadicacionNovPeriodica(CodConcepto) > dtFechaAplicacionLimite) 
                        return dLimND2;
                }
            }

            return dLimND;
        }

        /// <summary>
        /// Writes retroactive liquidation records from the same formula table. Rows marked "L" are
        /// stored at their current value, and the other rows are stored as the possibly prorated
        /// difference Valor minus ValorHist. Negative results are turned into the opposite type,
        /// and deductions go through the single limit dLimND.
        /// </summary>
        private void GuardarLiquidacionRetroActivo()
        {
            int i;
            // Holds the record key, which ClaveLiquidacion builds from the final amount after any
            // sign flip.
            string sSecLiquidacion="";
            // Holds the amount to store; it is always positive by the time it is inserted.
            decimal dValor;
            // Holds the stored class: "VN" for "L" rows, "RJ" for differences, and "RI" once a
            // negative amount has been inverted.
            string sClase="";
            string sTipo="";
            // Reset to true for each difference row; it is cleared when the concept appears in
            // sNoPropConcepto.
            bool bPropagar=true;
            bool bLiq;

            // Holds sNominaRef for "L" rows and DBNull for difference rows, and is passed to
            // InsertarLiquidacion.
            object oSecuenciaNovPeriodica;
            object oCodFormulaBase=DBNull.Value;
            object oValorBase=DBNull.Value;

            //objetos
            FormulaLiqDs.FormulacionRow dr;
            // Unlike the normal path, this view has no filter. Zero rows are kept and skipped
            // individually below.
            DataView dvFormula;

            ((DataTable)bdLiq.TablaFormulacion).EndLoadData();

            //Recorrer tabla FormulaciÓn
            dvFormula = new DataView((DataTable)bdLiq.TablaFormulacion, "", "PrioridadDescuento", DataViewRowState.CurrentRows);

            // Rows come in PrioridadDescuento order only, so deductions are checked against the
            // limit in that order.
            for (i = 0; i < dvFormula.Count; i++)
            {
                // Each row is read from the view as a typed formula row.
                dr = (FormulaLiqDs.FormulacionRow)dvFormula[i].Row;
                // Every row starts as insertable; only a failed deduction check clears the flag.
                bLiq = true;

                sCodConcepto = dr.CodConcepto;
                // Rows marked "B" produce nothing.
                if (dr.TipoRetAct == "B")
                {
                }
                else
                {
                 // "L" rows store the current value itself, not a difference.
                 if (dr.TipoRetAct == "L")
                {
                    // A zero value is skipped without touching the totals.
                    dValor = dr.Valor;
                    //Si es cero siguiente concepto
                    if(dValor==0) continue;

                    //se cargo ciente liquidacion, se usa valor=valor concepto y con el tipo concepto del concepto base
                    sClase="VN";
                    // The type comes from the concept and may still be inverted below if the value
                    // is negative.
                    sTipo=dr.TipoConcepto;
                    // "L" rows carry sNominaRef in the periodic sequence slot.
                    oSecuenciaNovPeriodica=sNominaRef;
                }
                else
                {
                    // All other rows store the change between the current value and the historical
                    // value.
                    oSecuenciaNovPeriodica=DBNull.Value;
                    bPropagar = true;
                    // sNoPropConcepto is matched against the code wrapped in single quotes, so
                    // partial codes do not match: with the list "'A1','B2'", code A1 matches but
                    // code A does not.
                    if (sNoPropConcepto.IndexOf("'" + dr.CodConcepto + "'") >= 0) bPropagar = false;
                    //Ene-07 factor proporcional
                    if (bPropRetroactivo & bPropagar)
                    {
                        // When proration is on and the concept is not excluded, the difference is
                        // scaled by dPropRetroactivo and then passed through Util.Redondeo.
                        dValor = Util.Redondeo((dr.Valor - dr.ValorHist) * dPropRetroactivo, 1, 1);
                    }
                    else
                    {
                        // Without proration the difference is used exactly as computed.
                        dValor = dr.Valor - dr.ValorHist;
                    }
                    //'si diferencia es cero siguiente concepto
                    if (Math.Abs(dValor) <= dLimiteDiferenciaRetroactivo) continue;

                    // Differences whose absolute value is at or below dLimiteDiferenciaRetroactivo
                    // have already been skipped; the rest are stored as "RJ".
                    sClase = "RJ";
                    sTipo = dr.TipoConcepto;
                }

                // A negative amount becomes a positive amount of the opposite type. Example: type
                // I, Valor 900, ValorHist 1000 gives -100, which is stored as D 100 with class
                // "RI".
                if (dValor < 0)
                {
                    if (sTipo == "I")
                    {
                        sTipo = "D";
                    }
                    else if (sTipo == "D")
                    {
                        sTipo = "I";
                    }
                    // After this line the amount is positive, so all the totals below only grow.
                    dValor = Math.Abs(dValor);
                    // The "RI" class replaces both "VN" and "RJ" for inverted rows.
                    sClase = "RI";
                }

                //Calculo Totales
                if (sTipo == "I") dTotalIngresos += dValor;

                // This path always checks against dLimND; the double-limit choice in
                // ConfigurarLimiteDeduccion is not used here.
                if (sTipo == "D")
                {
                    // A deduction that would leave net income below dLimND is rejected.
                    if ((dTotalIngresos - (dTotalEgresos + dValor)) < dLimND)
                    {
                        // Mandatory priorities abort the whole retroactive liquidation, just as in
                        // the normal path.
                        if (dr.PrioridadDescuento <= dPrioridadDescuentoError) throw new System.ApplicationException(string.Format("El descuento {0} de valor {1} no pudo ser aplicado. Revise y vuelva a liquidar.", dr.CodConcepto, dValor));
                        //ver si se cargan errores
                        bLiq = false;
                        // Other failures are queued as "S" warnings and the row is not inserted.
                        Errores.Add(new ErrorEval("S", dCodEmpleado, dr.CodConcepto, dCodEsquema, iCodFormulaGrupo, string.Format("Precaucion. Concepto no procesado por descuento negativo I={0} E={1} V={2} ", dTotalIngresos, dTotalEgresos, dValor)));                        
                    }
                    else
                    {
                        // Only accepted deductions raise egresos.
                        dTotalEgresos += dValor;
                    }
                }
                // Only accepted rows go on to the insert.
                if (bLiq)
                {
                    oValorBase = DBNull.Value;
                    // The base value stored is the absolute change of the base concept, |Valor -
                    // ValorHist|. As in the normal path, a base without a non-zero value stops the
                    // liquidation.
                    oCodFormulaBase = bdLiq.CodConceptoBase(dr.CodConcepto);
                    if (oCodFormulaBase != (object)DBNull.Value)
                        if (FormulaConValor(oCodFormulaBase.ToString())) //tiene cargado valor y valorHist
                            oValorBase = Math.Abs(FormulaValor(oCodFormulaBase.ToString()) - FormulaValorHist(oCodFormulaBase.ToString()));
                        else
                            throw new System.ApplicationException(string.Format("El concepto base {0} del concepto {1} no se encuentra liquidado. Revise y vuelva a liquidar.", oCodFormulaBase.ToString(), dr.CodConcepto));

                    // The key uses the final amount dValor, not dr.Valor.
                    sSecLiquidacion = ClaveLiquidacion(dr.CodConcepto, dr.Fecha, iCodProcedencia, sCodNomina, dValor);
                    //si no estaba liquidado por cualquier motivo no se debe hacer la diferencia porque quedaria desequilibrado la diferencia sin el valor normal. Por eso mejor se lo ignora.
                    sCodConcepto = dr.CodConcepto;
                    // The record number comes from the shared field iSec, not a local counter, so
                    // numbering continues across calls.
                    bdLiq.InsertarLiquidacion(dr.CodConcepto,					//Codigo Concepto
                                            dr.Fecha,						//Fecha
                                            dCodEsquema,					//Esquema
                                            iCodProcedencia,				//Procedencia
                                            sCodNomina,						//Nomina 
                                            iSec++,						//iSecLiq
                                            dVinculacionDet,				//Vinculación Detalle
                                            sClase,						//ClaseLiq
                                            sTipo,						    //TipoLiq
                                            iCodProceso,					//Proceso
                                            dValor,						//Valor
                                            dValor,						//Base
                                            dtFechaNomina,					//FechaNom
                                            dtFechaIniLiq,
                                            "P",							//Estado
                                            sSecLiquidacion,
                                            drVinculacionDet.CodCentroCosto,
                                            oSecuenciaNovPeriodica,
                                            oCodFormulaBase,
                                            oValorBase);
                }
                }
            }

            // The view is released after the loop.
            dvFormula.Dispose();dvFormula=null;

            // Warnings are written after every insert, using the same "[concept]text" format and
            // message counter as the normal path.
            for (i = 0; i < Errores.Count; i++)
            {
                // Each queued warning supplies its type, concept and text.
                ErrorEval de=(ErrorEval)Errores[i];
                bdLiq.InsertarMensaje(iCodProceso, iSecMensaje++, de.Tipo, string.Format("[{0}]{1}", de.CodConcepto, de.Error), sCodNomina, "");
            }


        }

        /// <summary>
        /// True whenever the concept has a row, even if its value is null.
        /// </summary>
        private bool FormulaExiste(string CodConcepto)
        {
            FormulaLiqDs.FormulacionRow df = dtFormulas.FindByCodConcepto(CodConcepto);
            if (df == null) 
                return false;
            else 
                return true;
        }

        /// <summary>
        /// True when the row exists and Valor is not null; a value of zero counts as calculated.
        /// </summary>
        private bool FormulaCalculada(string CodConcepto)
        {
            FormulaLiqDs.FormulacionRow df = dtFormulas.FindByCodConcepto(CodConcepto);
            if (df == null)
                return false;
            else if (df.IsValorNull())
                    return false;
                else
                    return true;
        }

        /// <summary>
        /// Stricter than FormulaCalculada: a missing row, a null value or a zero value all give
        /// false.
        /// </summary>
        private bool FormulaConValor(string CodConcepto)
        {
            FormulaLiqDs.FormulacionRow df = dtFormulas.FindByCodConcepto(CodConcepto);
            if (df == null) 
                return false;
            else if (df.IsValorNull()) 
                return false;
            else if (df.Valor == 0)
                    return false;
                else
                    return true;
        }

        /// <summary>
        /// Returns 0 for a missing row or a null value as well as for a real zero, so callers that
        /// need to tell these apart call FormulaCalculada or FormulaConValor first.
        /// </summary>
        private decimal FormulaValor(string CodConcepto)
        {
            FormulaLiqDs.FormulacionRow df = dtFormulas.FindByCodConcepto(CodConcepto);
            if (df != null && !(df.IsValorNull()))
            {
                return df.Valor;
            }
            else
            {
                return 0;
            }

        }

        /// <summary>
        /// Throws only when the row is missing. The base-value code above calls it only after
        /// FormulaConValor has found the row.
        /// </summary>
        private decimal FormulaValorHist(string CodConcepto)
        {
            FormulaLiqDs.FormulacionRow df = dtFormulas.FindByCodConcepto(CodConcepto);
            if (df == null) throw new System.ApplicationException(
                       string.Format("El concepto {0} no tiene cargado valor historico en retroactivo", CodConcepto));
            return df.ValorHist;
        }

        /// <summary>
        /// Returns the row, or null when the concept is not in dtFormulas.
        /// </summary>
        private FormulaLiqDs.FormulacionRow Formula(string CodConcepto)
        {
            FormulaLiqDs.FormulacionRow df = dtFormulas.FindByCodConcepto(CodConcepto);
            return df;
        }

        //Metodos Particulares

        private bool IsSymbolChar(Char c)
        {
            // Allows ASCII letters, digits, underscore, dot and uppercase Ñ. It is used only for
            // the characters after an identifier's first letter, so "A.B_1" is read as one name.
            if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || "Ñ0123456789_.".IndexOf(c) >= 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Higher numbers bind tighter. "(" ranks 5 and function markers and anything else rank 0,
        /// so the operator loops in InfixToPostfix always stop there and never pop them. "^" ranks
        /// the same as "*" and "/" and is popped as left-associative.
        /// </summary>
        private int GetPrecedence(String ch)
        {
            if (ch == ":") //menos unario
                return 35;
            else if (ch == "*" || ch == "/" || ch == "^")
                return 30;
            else if (ch == "+" || ch == "-")
                return 25;
            else if (ch == "<" || ch == ">" || ch == "<=" || ch == ">=" || ch == "<>" || ch == "=")
                return 20;
            else if (ch == "&" || ch == "|")
                return 15;
            else if (ch == ",")
                return 10;
            else if (ch == "(") //para saber cuando termina la expr
                return 5;
            else
                return 0;
        }
        public int InfixToPostfix(string sExpression, ref string sBuffer)
        {
            // Counts open parentheses, including the implicit one opened by a function name
            // followed by "(" with arguments.
            int iPar;
            // Remembers the kind of the previous token (NONE, OPERAND, OPERATOR or UNARYOP), which
            // is how two operands or two operators in a row are rejected.
            EnumState iState;
            bool bPuntoDecimal;

            // Holds operators, "(", "@name" function markers and "," placeholders that stand for
            // argument separators still expected.
            Stack stk = new Stack(30);
            iState = EnumState.NONE;
            iPar = 0;
            for (int i = 0; i < sExpression.Length; i++)
            {
                char ch = sExpression[i];
                // A "(" directly after an operand is rejected, so implicit multiplication such as
                // "2(A)" is an error.
                if (ch == '(')
                {
                    if (iState == EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operador";
                        return i;
                    }
                    // After a unary sign the group counts as following an operator, so "-(A)" is
                    // accepted.
                    if (iState == EnumState.UNARYOP) iState = EnumState.OPERATOR;
                    stk.Push(ch.ToString());
                    iPar++;
                }
                else if (ch == ')')
                {
                    // ")" must follow an operand, so an empty "()" is rejected here; zero-argument
                    // functions are handled in the identifier branch instead.
                    if (iState != EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operando";
                        return i;
                    }
                    if (iPar == 0)
                    {
                        m_sErrMsg = "Paréntesis derecho sin correspondiente izquierdo";
                        return i;
                    }
                    // Pops operators into the output until the group opener is reached.
                    string top_ = (string)stk.Pop();
                    while (top_ != "(" && top_[0] != '@')
                    {
                        // Finding a leftover "," placeholder means fewer arguments were given than
                        // the function declares.
                        if (top_ == ",")
                        {
                            m_sErrMsg = "Faltan parámetros ";
                            return i;
                        }
                        sBuffer += top_ + " ";
                        top_ = (string)stk.Pop();
                    }
                    // A function marker is written after its arguments, while a plain "(" is
                    // simply dropped.
                    if (top_[0] == '@') sBuffer += top_ + " ";
                    iPar--;
                }
                else if (ch == '\"')
                {
                    // A string literal counts as an operand, so it cannot follow another operand.
                    if (iState == EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operador";
                        return i;
                    }
                    // The content is prefixed with "^". The characters '~', '@', '^' and spaces
                    // are dropped so the literal stays a single token: "x y" becomes "^xy".
                    string sCadena = '^'.ToString();

                    i++;
                    // A quote at the very end of the expression is an unterminated literal.
                    if (i >= sExpression.Length)
                    {
                        m_sErrMsg = "Se espera \"";
                        return i;
                    }
                    ch = sExpression[i];
                    // Reads up to the closing quote; reaching the end of the input first is an
                    // error.
                    while (ch != '\"')
                    {
                        if ((ch != '~') && (ch != '@') && (ch != '^') && (ch != ' '))
                            sCadena += ch.ToString();
                        i++;
                        if (i >= sExpression.Length)
                        {
                            m_sErrMsg = "Se espera \"";
                            return i;
                        }
                        ch = sExpression[i];
                    }
                    sBuffer += sCadena + " ";
                    iState = EnumState.OPERAND;
                }
                /* LIMITE verificar si < o >*/
                else if (ch == '<' || ch == '>' || ch == '=' || ch == '&' || ch == '|')
                {
                    // Comparison and logical operators need an operand on their left.
                    if (iState != EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operando";
                        return i;
                    }

                    string sTemp = ch.ToString();
                    // Combines "<>", "<=" and ">=" into one token; "=", "&" and "|" always stay
                    // single characters.
                    if (i + 1 < sExpression.Length)
                    {
                        ch = sExpression[i + 1];
                        if (sTemp[0] == '<' && (ch == '>' || ch == '=') || sTemp[0] == '>' && ch == '=')
                        {
                            sTemp += ch.ToString();
                            i++;
                        }
                    }
                    // Pops operators of equal or higher precedence, which makes these operators
                    // left-associative.
                    while (stk.Count > 0)
                    {
                        if (GetPrecedence((string)stk.Peek()) < GetPrecedence(sTemp))
                            break;
                        sBuffer += stk.Pop() + " ";
                    }
                    stk.Push(sTemp);
                    // The next token must be an operand or a unary sign.
                    iState = EnumState.OPERATOR;
                }
                else if (ch == '+' || ch == '-' || ch == '*' || ch == '/' || ch == '^')
                {
                    /*  addition or subtraction*/
                    if (iState == EnumState.OPERAND)
                    {
                        // After an operand the sign is binary and goes through the normal
                        // precedence popping.
                        while (stk.Count > 0)
                        {
                            if (GetPrecedence((string)stk.Peek()) < GetPrecedence(ch.ToString()))
                                break;
                            sBuffer += stk.Pop() + " ";
                        }
                        stk.Push(ch.ToString());
                        iState = EnumState.OPERATOR;
                    }
                    else
                    {
                        // Without a left operand the sign is unary, and a second unary sign in a
                        // row ("--A") is rejected.
                        if (iState == EnumState.UNARYOP)
                        {
                            m_sErrMsg = "Se espera operando";
                            return i;
                        }
                        if (ch == '-')
                        {
                            // Unary minus is pushed as ':' with the highest precedence; unary plus
                            // is simply dropped.
                            stk.Push(':'.ToString());
                            iState = EnumState.UNARYOP;
                        }
                        else if (ch == '+')
                            iState = EnumState.UNARYOP;
                        else
                        {
                            // '*', '/' and '^' have no unary form, so they need a left operand.
                            m_sErrMsg = "Se espera operando";
                            return i;
                        }
                    }
                }
                else if (ch >= '0' && ch <= '9')
                {
                    // A number right after an operand is rejected.
                    if (iState == EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operador";
                        return i;
                    }
                    string sTemp = "";
                    bPuntoDecimal = false;
                    // Collects digits and dots. "5." and ".5" are accepted, while a second dot is
                    // an error.
                    while ((ch >= '0' && ch <= '9') || ch == '.')
                    {
                        if (ch == '.')
                        {
                            if (bPuntoDecimal)
                            {
                                m_sErrMsg = "Operando contiene múltiples puntos decimales";
                                return i;
                            }
                            else
                            {
                                bPuntoDecimal = true;
                            }
                        }
                        sTemp += ch.ToString();
                        i++;
                        if (i >= sExpression.Length)
                        {
                            break;
                        }
                        ch = sExpression[i];
                    }
                    // The loop stopped on the first character after the number, so stepping back
                    // lets the for-loop process that character.
                    i--;
                    // A lone "." has no digits and is rejected.
                    if (sTemp == ".")
                    {
                        m_sErrMsg = "Operando inválido";
                        return i;
                    }
                    sBuffer += sTemp + " ";
                    iState = EnumState.OPERAND;
                }
                else if (ch <= ' ')
                {
                    while (i < sExpression.Length - 1 && sExpression[i + 1] <= ' ') i++;
                }
                /* Soporte argumentos en funciones*/
                else if (ch == ',')
                {
                    // A "," must close an operand. It pops operators down to the next placeholder
                    // and uses up one placeholder per separator.
                    if (iState != EnumState.OPERAND) //VALIDA UNO O MAS PARAMETROS
                    {
                        m_sErrMsg = "Se espera operando";
                        return i;
                    }
                    if (stk.Count == 0)
                    {
                        m_sErrMsg = "Caracter no valido";
                        return i;
                    }

                    // Example: for a two-parameter F, "F(A,B)" pushes "@F" and one ","; this comma
                    // pops that placeholder, and the final ")" writes the output "~A ~B @F ".
                    string s = (string)stk.Pop();
                    while (s != ",")
                    {
                        // Reaching the function marker or a "(" before a placeholder means more
                        // arguments were given than declared, or the comma is outside any
                        // function.
                        if (s[0] == '@' || s[0] == '(')
                        {
                            m_sErrMsg = "Muchos Parametros funcion o falta funcion " + s.Substring(1);
                            return i;
                        }
                        sBuffer += s + " ";
                        if (stk.Count == 0)
                        {
                            m_sErrMsg = "Caracter no valido";
                            return i;
                        }
                        s = (string)stk.Pop();
                    }
                    iState = EnumState.OPERATOR;
                }
                else if ((ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z'))
                {
                    // An identifier starts with an ASCII letter and cannot follow an operand.
                    if (iState == EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operador";
                        return i;
                    }

                    string sTemp = ch.ToString();
                    i++;
                    if (i < sExpression.Length)
                    {
                        ch = sExpression[i];
                        while (IsSymbolChar(ch))
                        {
                            sTemp += ch.ToString();
                            i++;
                            if (i >= sExpression.Length)
                            {
                                break;
                            }
                            ch = sExpression[i];
                        }
                    }
                    // Skips spaces so that "F (A)" is still recognised as a function call.
                    while (ch == ' ')
                    {
                        i++;
                        if (i >= sExpression.Length)
                        {
                            break;
                        }
                        ch = sExpression[i];
                    }
                    /* Si es una funcion*/
                    if (ch == '(')
                    {
                        /* LIMITE*/
                        int i1 = iNumParam(sTemp);
                        // The result of iNumParam is used as the argument count, and -1 rejects
                        // the name.
                        if (i1 == -1)
                        {
                            m_sErrMsg = "Función " + sTemp + " no soportada";
                            return i;
                        }
                        sTemp = "@" + sTemp;
                        // A zero-argument function must be followed, after optional whitespace, by
                        // ")". It is then written straight out as an operand, without touching the
                        // stack or iPar.
                        if (i1 == 0)
                        {
                            /* LIMITE*/
                            i++;
                            if (i < sExpression.Length)
                            {
                                ch = sExpression[i];
                                while (ch <= ' ')
                                {
                                    i++;
                                    if (i >= sExpression.Length)
                                    {
                                        break;
                                    }
                                    ch = sExpression[i];
                                }
                            }
                            if (ch == ')')
                            {
                                sBuffer += sTemp + " ";
                                iState = EnumState.OPERAND;
                            }
                            else
                            {
                                m_sErrMsg = "Se espera )";
                                return i;
                            }
                        }
                        else
                        {
                            // Functions with arguments act as an open parenthesis and push one ","
                            // placeholder per expected separator: three parameters push two.
                            iPar++;
                            stk.Push(sTemp);
                            iState = EnumState.OPERATOR;
                            for (int j = 1; j < i1; j++)
                                stk.Push(",");
                        }
                    }
                    else
                    { /* sino*/
                        // Any other name is a variable and gets the "~" prefix. i is stepped back
                        // so the character that ended the name is read again.
                        sBuffer += "~" + sTemp + " ";
                        iState = EnumState.OPERAND;
                        i--;
                    }
                }
                else
                {
                    // Anything else, including a Ñ at the start of a name, is rejected.
                    m_sErrMsg = "Caracter no esperado";
                    return i;
                }
            }
            // At the end of the input, a trailing operator or unary sign, or an unclosed
            // parenthesis, is reported at the expression's length.
            if (iState == EnumState.OPERATOR || iState == EnumState.UNARYOP)
            {
                m_sErrMsg = "Se espera operando";
            }
            else if (iPar > 0)
            {
                m_sErrMsg = "Se espera )";
            }
            else
            {
                // Writes out the remaining operators in stack order to complete the postfix form.
                while (stk.Count > 0)
                    sBuffer += stk.Pop() + " ";
                return 0;
            }
            // Reached only after one of the two end-of-input errors above.
            return sExpression.Length;
        }
    }
}
