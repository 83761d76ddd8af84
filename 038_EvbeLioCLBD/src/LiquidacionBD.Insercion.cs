/*
 * Inserts and deletes rows in a liquidation table whose name is held in _tablaLiquidacion. It also
 * writes and removes message rows in LiquidacionMensaje_TCL and CosteoMensaje_TCL, and deletes
 * costing rows in CosteoLiquidacion_TCL. Each method runs a command from Motor on the connection
 * cnBD in one order: create the command, build the SQL by concatenating the text Motor.CrearParam
 * returns for each named parameter, bind values by those same names with Motor.ValorParam, then
 * run it with Motor.EjecutarNoQuery. Most methods read the employee and vinculación keys from the
 * instance fields dCodEmpleado and dNumVinculacion, while the costing methods take NumVinculacion
 * as an argument. Both InsertarLiquidacionProyectada overloads reuse an InsertarLiquidacion
 * overload by pointing _tablaLiquidacion at LIQUIDACIONPROYECTADA_TCL for the length of the call.
 */
using System;
using System.Data;
using System.Data.OleDb;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.CL.BD
{
    public partial class LiquidacionBD : BaseBD
    {
        /// <summary>
        /// Writes one liquidation row with the base set of columns into the table currently named
        /// by _tablaLiquidacion, then records an audit trail entry for it; of the insert overloads,
        /// only this one audits. The employee and vinculación columns come from dCodEmpleado and
        /// dNumVinculacion rather than from arguments, so the instance must already hold the
        /// vinculación being liquidated. InsertarLiquidacionProyectada reaches this method after
        /// changing the table name, so projected rows inserted that way are audited too.
        /// </summary>
        public void InsertarLiquidacion(string CodConcepto, DateTime Fecha, decimal CodEsquema, enumProcedenciaL CodProcedencia, string CodNomina, int Secuencia, decimal VinculacionDet, string ClaseConcepto, string TipoConcepto,
            enumProcesoL CodProceso, decimal Valor, decimal ValorIni, DateTime FechaNomina, DateTime FechaIni, string Estado, string ClaveLiquidacion, string CodCentroCosto)
        {
            using (dcInsLiquidacion = Motor.CrearCommand(cnBD))
            {

                dcInsLiquidacion = Motor.CrearCommand(cnBD);// Comando para guardar en la base de datos
                // Only the table name is concatenated into the SQL, which is why the projected
                // variant just changes _tablaLiquidacion; every value goes through a named
                // parameter. The column list and the placeholder list hold 20 entries each and
                // must stay in the same order. Fecha, FechaNomina and FechaIni are created with
                // DbType.Date, while the rest use CrearParam's default.
                dcInsLiquidacion.CommandText = "Insert into " + _tablaLiquidacion + "(CodEmpleado,NumVinculacion,CodConcepto,Fecha,CodEsquema,CodProcedencia,CodNomina,Secuencia,VinculacionDet,ClaseConcepto,TipoConcepto,CodProceso,Valor,ValorIni,FechaNomina,FechaIni,Estado,ClaveLiquidacion,CodCentroCosto,Usuario) values("
                        + Motor.CrearParam(dcInsLiquidacion, "CodEmpleado") + "," + Motor.CrearParam(dcInsLiquidacion, "NumVinculacion") + "," + Motor.CrearParam(dcInsLiquidacion, "CodConcepto") + "," + Motor.CrearParam(dcInsLiquidacion, "Fecha", DbType.Date)
                        + "," + Motor.CrearParam(dcInsLiquidacion, "CodEsquema") + "," + Motor.CrearParam(dcInsLiquidacion, "CodProcedencia") + "," + Motor.CrearParam(dcInsLiquidacion, "CodNomina") + "," + Motor.CrearParam(dcInsLiquidacion, "Secuencia")
                        + "," + Motor.CrearParam(dcInsLiquidacion, "VinculacionDet") + "," + Motor.CrearParam(dcInsLiquidacion, "ClaseConcepto") + "," + Motor.CrearParam(dcInsLiquidacion, "TipoConcepto") + "," + Motor.CrearParam(dcInsLiquidacion, "CodProceso")
                        + "," + Motor.CrearParam(dcInsLiquidacion, "Valor") + "," + Motor.CrearParam(dcInsLiquidacion, "ValorIni") + "," + Motor.CrearParam(dcInsLiquidacion, "FechaNomina", DbType.Date) + "," + Motor.CrearParam(dcInsLiquidacion, "FechaIni", DbType.Date)
                        + "," + Motor.CrearParam(dcInsLiquidacion, "Estado") + "," + Motor.CrearParam(dcInsLiquidacion, "ClaveLiquidacion") + "," + Motor.CrearParam(dcInsLiquidacion, "CodCentroCosto") + "," + Motor.CrearParam(dcInsLiquidacion, "Usuario") + ")";
                // Each name bound here is the same name passed to CrearParam in the SQL above,
                // since values are set by name.
                Motor.ValorParam(dcInsLiquidacion, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcInsLiquidacion, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcInsLiquidacion, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcInsLiquidacion, "Fecha", Fecha);// en que fecha está soltando o insertando este concepto
                Motor.ValorParam(dcInsLiquidacion, "CodEsquema", CodEsquema);
                // The enum is cast to int so the column receives its numeric code rather than the
                // enum value itself; CodProceso gets the same cast below.
                Motor.ValorParam(dcInsLiquidacion, "CodProcedencia", (int)CodProcedencia);
                Motor.ValorParam(dcInsLiquidacion, "CodNomina", CodNomina);
                Motor.ValorParam(dcInsLiquidacion, "Secuencia", Secuencia);
                Motor.ValorParam(dcInsLiquidacion, "VinculacionDet", VinculacionDet);
                Motor.ValorParam(dcInsLiquidacion, "ClaseConcepto", ClaseConcepto);
                Motor.ValorParam(dcInsLiquidacion, "TipoConcepto", TipoConcepto);
                Motor.ValorParam(dcInsLiquidacion, "CodProceso", (int)CodProceso);
                Motor.ValorParam(dcInsLiquidacion, "Valor", Valor);
                Motor.ValorParam(dcInsLiquidacion, "ValorIni", ValorIni);
                Motor.ValorParam(dcInsLiquidacion, "FechaNomina", FechaNomina);
                Motor.ValorParam(dcInsLiquidacion, "FechaIni", FechaIni);
                Motor.ValorParam(dcInsLiquidacion, "Estado", Estado);
                Motor.ValorParam(dcInsLiquidacion, "ClaveLiquidacion", ClaveLiquidacion);
                Motor.ValorParam(dcInsLiquidacion, "CodCentroCosto", CodCentroCosto);
                // The user is not a parameter of the method: it is read from Motor.Certificado
                // when the insert runs, and the same value is written into the audit text below.
                Motor.ValorParam(dcInsLiquidacion, "Usuario", Motor.Certificado.Usuario);
                // The insert runs before the audit entry is built, so if this call throws, no
                // audit entry is written for the row.
                Motor.EjecutarNoQuery(dcInsLiquidacion);
            }


            // Builds a "name=value, name=value" list of every inserted field for the audit trail.
            // Enums and dates appear through ToString, so they show enum names and formatted dates
            // rather than the int codes and date values bound to the SQL. The employee and
            // vinculación parts read CodEmpleado and NumVinculacion, not the dCodEmpleado and
            // dNumVinculacion fields bound above.
            string sPista = "CodEmpleado=" + CodEmpleado.ToString() + ", NumVinculacion=" + NumVinculacion.ToString() + ", CodConcepto=" + CodConcepto + ", Fecha=" + Fecha.ToString() + ", CodEsquema=" + CodEsquema.ToString() +
                ", CodProcedencia=" + CodProcedencia.ToString() + ", CodNomina=" + CodNomina + ", Secuencia=" + Secuencia.ToString() + ", VinculacionDet=" + VinculacionDet.ToString() + ", ClaseConcepto=" + ClaseConcepto +
                ", TipoConcepto=" + TipoConcepto + ", CodProceso=" + CodProceso.ToString() + ", Valor=" + Valor.ToString() + ", ValorIni=" + ValorIni.ToString() + ", FechaNomina=" + FechaNomina.ToString() +
                ", FechaIni=" + FechaIni.ToString() + ", Estado=" + Estado + ", ClaveLiquidacion=" + ClaveLiquidacion + ", CodCentroCosto=" + CodCentroCosto + ", Usuario=" + Motor.Certificado.Usuario;
            // Passes fixed module, label and action values with NumVinculacion as the key. Because
            // "HistoricoLiquidacion" is fixed, entries written for the projected table carry the
            // same label as ordinary ones.
            Motor.Auditoria.Pista(NumVinculacion, "CL", "HistoricoLiquidacion", "I", sPista);
        }

        /// <summary>
        /// Inserts the same base row into LIQUIDACIONPROYECTADA_TCL by temporarily pointing
        /// _tablaLiquidacion at it and delegating to the 17-argument InsertarLiquidacion, which
        /// builds its SQL from that field at call time.
        /// </summary>
        public void InsertarLiquidacionProyectada(string CodConcepto, DateTime Fecha, decimal CodEsquema, enumProcedenciaL CodProcedencia, string CodNomina, int Secuencia, decimal VinculacionDet, string ClaseConcepto, string TipoConcepto,
            enumProcesoL CodProceso, decimal Valor, decimal ValorIni, DateTime FechaNomina, DateTime FechaIni, string Estado, string ClaveLiquidacion, string CodCentroCosto)
        {
            // The current table name is saved so it can be put back once the insert returns;
            // without the restore, every later insert or delete on this instance that uses
            // _tablaLiquidacion would target the projected table.
            string tablaAux = this._tablaLiquidacion;
            this._tablaLiquidacion = "LIQUIDACIONPROYECTADA_TCL";
            this.InsertarLiquidacion(CodConcepto, Fecha, CodEsquema, CodProcedencia, CodNomina, Secuencia, VinculacionDet, ClaseConcepto, TipoConcepto, CodProceso, Valor, ValorIni,
                FechaNomina, FechaIni, Estado, ClaveLiquidacion, CodCentroCosto);
            this._tablaLiquidacion = tablaAux;
        }

        /// <summary>
        /// Método para insertar Liquidación V2 (más campos en la tabla) en la tabla de liquidación -BD-
        /// </summary>
        /// <param name="CodConcepto">Concepto</param>
        /// <param name="Fecha">Fecha liquidación</param>
        /// <param name="Valor">Valor</param>
        /// <param name="ValorIni">ValorInicial</param>
        /// <param name="CodCentroCosto">CentroCosto</param>
        /// <param name="NominaRef">Nomina de referencia o base (FestivosLaborados, Vacación En REF:[Nomina de Referencia])</param>
        /// <param name="CodConceptoBase">Concepto base (VacLaborados : Base:[012] )</param>
        /// <param name="ValorBase">Base de valor (ValorAsignado: 40 000 - Base : [30 000])</param>
        public void InsertarLiquidacion(string CodConcepto, DateTime Fecha, decimal CodEsquema, enumProcedenciaL CodProcedencia, string CodNomina, int Secuencia, decimal VinculacionDet, string ClaseConcepto,
            string TipoConcepto, enumProcesoL CodProceso, decimal Valor, decimal ValorIni, DateTime FechaNomina, DateTime FechaIni, string Estado, string ClaveLiquidacion, string CodCentroCosto,
            object NominaRef, object CodConceptoBase, object ValorBase)
        {
            // Performs the same insert as the 17-argument overload plus NominaRef, CodConceptoBase
            // and ValorBase, 23 columns in all, using the dcInsLiquidacionII command field. Unlike
            // that overload, it writes no audit trail entry.
            using (dcInsLiquidacionII = Motor.CrearCommand(cnBD))
            {

                // The three extra columns follow Usuario in both the column list and the
                // placeholder list, and the two lists must keep matching order.
                dcInsLiquidacionII.CommandText = "Insert into " + _tablaLiquidacion + "(CodEmpleado,NumVinculacion,CodConcepto,Fecha,CodEsquema,CodProcedencia,CodNomina,Secuencia,VinculacionDet,ClaseConcepto,TipoConcepto,CodProceso,Valor,ValorIni,FechaNomina,FechaIni,Estado,ClaveLiquidacion,CodCentroCosto,Usuario, NominaRef, CodConceptoBase, ValorBase) values("
                        + Motor.CrearParam(dcInsLiquidacionII, "CodEmpleado") + "," + Motor.CrearParam(dcInsLiquidacionII, "NumVinculacion") + "," + Motor.CrearParam(dcInsLiquidacionII, "CodConcepto") + "," + Motor.CrearParam(dcInsLiquidacionII, "Fecha", DbType.Date)
                        + "," + Motor.CrearParam(dcInsLiquidacionII, "CodEsquema") + "," + Motor.CrearParam(dcInsLiquidacionII, "CodProcedencia") + "," + Motor.CrearParam(dcInsLiquidacionII, "CodNomina") + "," + Motor.CrearParam(dcInsLiquidacionII, "Secuencia")
                        + "," + Motor.CrearParam(dcInsLiquidacionII, "VinculacionDet") + "," + Motor.CrearParam(dcInsLiquidacionII, "ClaseConcepto") + "," + Motor.CrearParam(dcInsLiquidacionII, "TipoConcepto") + "," + Motor.CrearParam(dcInsLiquidacionII, "CodProceso")
                        + "," + Motor.CrearParam(dcInsLiquidacionII, "Valor") + "," + Motor.CrearParam(dcInsLiquidacionII, "ValorIni") + "," + Motor.CrearParam(dcInsLiquidacionII, "FechaNomina", DbType.Date) + "," + Motor.CrearParam(dcInsLiquidacionII, "FechaIni", DbType.Date)
                        + "," + Motor.CrearParam(dcInsLiquidacionII, "Estado") + "," + Motor.CrearParam(dcInsLiquidacionII, "ClaveLiquidacion") + "," + Motor.CrearParam(dcInsLiquidacionII, "CodCentroCosto") + "," + Motor.CrearParam(dcInsLiquidacionII, "Usuario")
                        + "," + Motor.CrearParam(dcInsLiquidacionII, "NominaRef") + "," + Motor.CrearParam(dcInsLiquidacionII, "CodConceptoBase") + "," + Motor.CrearParam(dcInsLiquidacionII, "ValorBase") + ")";

                // Employee and vinculación again come from the instance fields, so they belong to
                // whatever vinculación this object currently holds.
                Motor.ValorParam(dcInsLiquidacionII, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcInsLiquidacionII, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcInsLiquidacionII, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcInsLiquidacionII, "Fecha", Fecha);// en que fecha está soltando o insertando este concepto
                Motor.ValorParam(dcInsLiquidacionII, "CodEsquema", CodEsquema);
                Motor.ValorParam(dcInsLiquidacionII, "CodProcedencia", (int)CodProcedencia);
                Motor.ValorParam(dcInsLiquidacionII, "CodNomina", CodNomina);
                Motor.ValorParam(dcInsLiquidacionII, "Secuencia", Secuencia);
                Motor.ValorParam(dcInsLiquidacionII, "VinculacionDet", VinculacionDet);
                Motor.ValorParam(dcInsLiquidacionII, "ClaseConcepto", ClaseConcepto);
                Motor.ValorParam(dcInsLiquidacionII, "TipoConcepto", TipoConcepto);
                Motor.ValorParam(dcInsLiquidacionII, "CodProceso", (int)CodProceso);
                Motor.ValorParam(dcInsLiquidacionII, "Valor", Valor);
                Motor.ValorParam(dcInsLiquidacionII, "ValorIni", ValorIni);
                Motor.ValorParam(dcInsLiquidacionII, "FechaNomina", FechaNomina);
                Motor.ValorParam(dcInsLiquidacionII, "FechaIni", FechaIni);
                Motor.ValorParam(dcInsLiquidacionII, "Estado", Estado);
                Motor.ValorParam(dcInsLiquidacionII, "ClaveLiquidacion", ClaveLiquidacion);
                Motor.ValorParam(dcInsLiquidacionII, "CodCentroCosto", CodCentroCosto);
                Motor.ValorParam(dcInsLiquidacionII, "Usuario", Motor.Certificado.Usuario);
                // The three extra values are typed object and handed to ValorParam unchanged, so
                // the caller decides what is stored. For example, ValorBase can carry the 30 000
                // base behind an assigned value of 40 000, as in the summary above.
                Motor.ValorParam(dcInsLiquidacionII, "NominaRef", NominaRef);
                Motor.ValorParam(dcInsLiquidacionII, "CodConceptoBase", CodConceptoBase);
                Motor.ValorParam(dcInsLiquidacionII, "ValorBase", ValorBase);
                Motor.EjecutarNoQuery(dcInsLiquidacionII);
            }

        }

        /// <summary>
        /// Método para insertar Liquidación V2 (más campos en la tabla) en la tabla de liquidación -BD-
        /// </summary>
        /// <param name="CodConcepto">Concepto</param>
        /// <param name="Fecha">Fecha liquidación</param>
        /// <param name="Valor">Valor</param>
        /// <param name="ValorIni">ValorInicial</param>
        /// <param name="CodCentroCosto">CentroCosto</param>
        /// <param name="NominaRef">Nomina de referencia o base (FestivosLaborados, Vacación En REF:[Nomina de Referencia])</param>
        /// <param name="CodConceptoBase">Concepto base (VacLaborados : Base:[012] )</param>
        /// <param name="ValorBase">Base de valor (ValorAsignado: 40 000 - Base : [30 000])</param>
        /// <param name="SecuenciaNovPeriodica">Secuencia de Nov o de Periódica</param>
        /// <param name="ValorNovPeriodica">Valor de la Novedad o de Periódica</param>
        public void InsertarLiquidacion(string CodConcepto, DateTime Fecha, decimal CodEsquema, enumProcedenciaL CodProcedencia, string CodNomina, int Secuencia, decimal VinculacionDet, string ClaseConcepto,
            string TipoConcepto, enumProcesoL CodProceso, decimal Valor, decimal ValorIni, DateTime FechaNomina, DateTime FechaIni, string Estado, string ClaveLiquidacion, string CodCentroCosto,
            object NominaRef, object CodConceptoBase, object ValorBase, object SecuenciaNovPeriodica, object ValorNovPeriodica)
        {
            // Extends the 20-argument overload with SecuenciaNovPeriodica and ValorNovPeriodica,
            // giving 25 columns, on the same dcInsLiquidacionII field. It writes no audit entry,
            // and the 22-argument InsertarLiquidacionProyectada delegates here.
            using (dcInsLiquidacionII = Motor.CrearCommand(cnBD))
            {
                // The column list and placeholders stay in matching order, with the two new
                // columns last in both.
                dcInsLiquidacionII.CommandText = "Insert into " + _tablaLiquidacion + "(CodEmpleado,NumVinculacion,CodConcepto,Fecha,CodEsquema,CodProcedencia,CodNomina,Secuencia,VinculacionDet,ClaseConcepto,TipoConcepto,CodProceso,Valor,ValorIni,FechaNomina,FechaIni,Estado,ClaveLiquidacion,CodCentroCosto,Usuario, NominaRef, CodConceptoBase, ValorBase, SecuenciaNovPeriodica, ValorNovPeriodica) values("
                        + Motor.CrearParam(dcInsLiquidacionII, "CodEmpleado") + "," + Motor.CrearParam(dcInsLiquidacionII, "NumVinculacion") + "," + Motor.CrearParam(dcInsLiquidacionII, "CodConcepto") + "," + Motor.CrearParam(dcInsLiquidacionII, "Fecha", DbType.Date)
                        + "," + Motor.CrearParam(dcInsLiquidacionII, "CodEsquema") + "," + Motor.CrearParam(dcInsLiquidacionII, "CodProcedencia") + "," + Motor.CrearParam(dcInsLiquidacionII, "CodNomina") + "," + Motor.CrearParam(dcInsLiquidacionII, "Secuencia")
                        + "," + Motor.CrearParam(dcInsLiquidacionII, "VinculacionDet") + "," + Motor.CrearParam(dcInsLiquidacionII, "ClaseConcepto") + "," + Motor.CrearParam(dcInsLiquidacionII, "TipoConcepto") + "," + Motor.CrearParam(dcInsLiquidacionII, "CodProceso")
                        + "," + Motor.CrearParam(dcInsLiquidacionII, "Valor") + "," + Motor.CrearParam(dcInsLiquidacionII, "ValorIni") + "," + Motor.CrearParam(dcInsLiquidacionII, "FechaNomina", DbType.Date) + "," + Motor.CrearParam(dcInsLiquidacionII, "FechaIni", DbType.Date)
                        + "," + Motor.CrearParam(dcInsLiquidacionII, "Estado") + "," + Motor.CrearParam(dcInsLiquidacionII, "ClaveLiquidacion") + "," + Motor.CrearParam(dcInsLiquidacionII, "CodCentroCosto") + "," + Motor.CrearParam(dcInsLiquidacionII, "Usuario")
                        + "," + Motor.CrearParam(dcInsLiquidacionII, "NominaRef") + "," + Motor.CrearParam(dcInsLiquidacionII, "CodConceptoBase") + "," + Motor.CrearParam(dcInsLiquidacionII, "ValorBase")
                        + "," + Motor.CrearParam(dcInsLiquidacionII, "SecuenciaNovPeriodica") + "," + Motor.CrearParam(dcInsLiquidacionII, "ValorNovPeriodica") + ")";

                Motor.ValorParam(dcInsLiquidacionII, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcInsLiquidacionII, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcInsLiquidacionII, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcInsLiquidacionII, "Fecha", Fecha);// en que fecha está soltando o insertando este concepto
                Motor.ValorParam(dcInsLiquidacionII, "CodEsquema", CodEsquema);
                Motor.ValorParam(dcInsLiquidacionII, "CodProcedencia", (int)CodProcedencia);
                Motor.ValorParam(dcInsLiquidacionII, "CodNomina", CodNomina);
                Motor.ValorParam(dcInsLiquidacionII, "Secuencia", Secuencia);
                Motor.ValorParam(dcInsLiquidacionII, "VinculacionDet", VinculacionDet);
                Motor.ValorParam(dcInsLiquidacionII, "ClaseConcepto", ClaseConcepto);
                Motor.ValorParam(dcInsLiquidacionII, "TipoConcepto", TipoConcepto);
                Motor.ValorParam(dcInsLiquidacionII, "CodProceso", (int)CodProceso);
                Motor.ValorParam(dcInsLiquidacionII, "Valor", Valor);
                Motor.ValorParam(dcInsLiquidacionII, "ValorIni", ValorIni);
                Motor.ValorParam(dcInsLiquidacionII, "FechaNomina", FechaNomina);
                Motor.ValorParam(dcInsLiquidacionII, "FechaIni", FechaIni);
                Motor.ValorParam(dcInsLiquidacionII, "Estado", Estado);
                Motor.ValorParam(dcInsLiquidacionII, "ClaveLiquidacion", ClaveLiquidacion);
                Motor.ValorParam(dcInsLiquidacionII, "CodCentroCosto", CodCentroCosto);
                Motor.ValorParam(dcInsLiquidacionII, "Usuario", Motor.Certificado.Usuario);
                Motor.ValorParam(dcInsLiquidacionII, "NominaRef", NominaRef);
                Motor.ValorParam(dcInsLiquidacionII, "CodConceptoBase", CodConceptoBase);
                Motor.ValorParam(dcInsLiquidacionII, "ValorBase", ValorBase);
                // Like the three preceding extras, these are object-typed and bound as given.
                Motor.ValorParam(dcInsLiquidacionII, "SecuenciaNovPeriodica", SecuenciaNovPeriodica);
                Motor.ValorParam(dcInsLiquidacionII, "ValorNovPeriodica", ValorNovPeriodica);
                Motor.EjecutarNoQuery(dcInsLiquidacionII);
            }

        }

        /// <summary>
        /// Método para insertar Liquidación V2 (más campos en la tabla) en la tabla LIQUIDACIONPROYECTADA_TCL -BD-
        /// </summary>
        /// <param name="CodConcepto">Concepto</param>
        /// <param name="Fecha">Fecha liquidación</param>
        /// <param name="Valor">Valor</param>
        /// <param name="ValorIni">ValorInicial</param>
        /// <param name="CodCentroCosto">CentroCosto</param>
        /// <param name="NominaRef">Nomina de referencia o base (FestivosLaborados, Vacación En REF:[Nomina de Referencia])</param>
        /// <param name="CodConceptoBase">Concepto base (VacLaborados : Base:[012] )</param>
        /// <param name="ValorBase">Base de valor (ValorAsignado: 40 000 - Base : [30 000])</param>
        /// <param name="SecuenciaNovPeriodica">Secuencia de Nov o de Periódica</param>
        /// <param name="ValorNovPeriodica">Valor de la Novedad o de Periódica</param>
        public void InsertarLiquidacionProyectada(string CodConcepto, DateTime Fecha, decimal CodEsquema, enumProcedenciaL CodProcedencia, string CodNomina, int Secuencia, decimal VinculacionDet, string ClaseConcepto,
            string TipoConcepto, enumProcesoL CodProceso, decimal Valor, decimal ValorIni, DateTime FechaNomina, DateTime FechaIni, string Estado, string ClaveLiquidacion, string CodCentroCosto,
            object NominaRef, object CodConceptoBase, object ValorBase, object SecuenciaNovPeriodica, object ValorNovPeriodica)
        {
            // Uses the same save, swap and restore of _tablaLiquidacion as the 17-argument
            // projected overload. The target is the 22-argument InsertarLiquidacion, which writes
            // no audit entry, so projected rows inserted this way are not audited.
            string tablaAux = this._tablaLiquidacion;
            this._tablaLiquidacion = "LIQUIDACIONPROYECTADA_TCL";
            this.InsertarLiquidacion(CodConcepto, Fecha, CodEsquema, CodProcedencia, CodNomina, Secuencia, VinculacionDet, ClaseConcepto, TipoConcepto, CodProceso, Valor, ValorIni,
                FechaNomina, FechaIni, Estado, ClaveLiquidacion, CodCentroCosto, NominaRef, CodConceptoBase, ValorBase, SecuenciaNovPeriodica, ValorNovPeriodica);
            this._tablaLiquidacion = tablaAux;

        }

        public void EliminarLiquidacion(string CodNomina, enumProcesoL CodProceso)
        {
            // Removes every row of the current dNumVinculacion for one payroll code and process,
            // whatever concept, date or sequence it has. It acts on the table in _tablaLiquidacion
            // at call time, so it touches projected rows only if that field holds
            // LIQUIDACIONPROYECTADA_TCL when called.
            using (dcDelLiquidacion = Motor.CrearCommand(cnBD))
            {

                dcDelLiquidacion.CommandText = "Delete from " + _tablaLiquidacion + " where NumVinculacion= " + Motor.CrearParam(dcDelLiquidacion, "NumVinculacion") +
                    " and CodNomina= " + Motor.CrearParam(dcDelLiquidacion, "CodNomina") + " and CodProceso= " + Motor.CrearParam(dcDelLiquidacion, "CodProceso"); ;
                Motor.ValorParam(dcDelLiquidacion, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcDelLiquidacion, "CodNomina", CodNomina);
                // Cast to int as in the inserts, so the filter compares against the stored numeric
                // code.
                Motor.ValorParam(dcDelLiquidacion, "CodProceso", (int)CodProceso);
                Motor.EjecutarNoQuery(dcDelLiquidacion);
            }
        }

        public void EliminarCosteoLiquidacion(string CodCosteoProceso, decimal NumVinculacion, string CodCargo, string Grado)
        {
            // Deletes costing rows in the fixed table CosteoLiquidacion_TCL that match all four
            // keys. The vinculación is an argument here, so this does not depend on the instance
            // fields.
            using (dcDelCosteoLiquidacion = Motor.CrearCommand(cnBD))
            {
                dcDelCosteoLiquidacion.CommandText = "Delete from CosteoLiquidacion_TCL where CodCosteoProceso= " + Motor.CrearParam(dcDelCosteoLiquidacion, "CodCosteoProceso") +
                    " and CodCargo= " + Motor.CrearParam(dcDelCosteoLiquidacion, "CodCargo") + " and Grado= " + Motor.CrearParam(dcDelCosteoLiquidacion, "Grado") +
                    " and NumVinculacion= " + Motor.CrearParam(dcDelCosteoLiquidacion, "NumVinculacion");

                Motor.ValorParam(dcDelCosteoLiquidacion, "CodCosteoProceso", CodCosteoProceso);
                Motor.ValorParam(dcDelCosteoLiquidacion, "CodCargo", CodCargo);
                Motor.ValorParam(dcDelCosteoLiquidacion, "Grado", Grado);
                Motor.ValorParam(dcDelCosteoLiquidacion, "NumVinculacion", NumVinculacion);
                Motor.EjecutarNoQuery(dcDelCosteoLiquidacion);
            }
        }

        public decimal MaxSecuenciaMensaje(enumProcesoL CodProceso, string CodNomina)
        {
            // Asks Motor.SecuenciaCodigo for a decimal over LiquidacionMensaje_TCL's Secuencia
            // column, keyed by NumVinculacion = dNumVinculacion plus an extra filter. That filter
            // is built as text, not as a parameter: the process becomes its integer code and the
            // payroll code passes through Motor.Sql.Cadena. For example, a process with code 2
            // yields "CodProceso=2 and CodNomina=" followed by Cadena's output. These are the same
            // keys InsertarMensaje writes and EliminarMensaje deletes by.
            return Motor.SecuenciaCodigo("LiquidacionMensaje_TCL", "NumVinculacion", "Secuencia", dNumVinculacion, "CodProceso=" + ((int)CodProceso).ToString() + " and CodNomina=" + Motor.Sql.Cadena(CodNomina));
        }

        public void InsertarMensaje(enumProcesoL CodProceso, decimal Secuencia, string Tipo, string Mensaje, string CodNomina, string codNominaParcial = "")
        {
            // Writes one message row for the current vinculación under a process, sequence and
            // payroll code. Secuencia is supplied by the caller; nothing here computes it.
            using (dcInsMensaje = Motor.CrearCommand(cnBD))
            {
                // Seven columns get seven placeholders, and the codNominaParcial parameter is
                // always part of the SQL, so it must always receive a value, which the branch
                // below ensures.
                dcInsMensaje.CommandText = "Insert into LiquidacionMensaje_TCL (NumVinculacion,CodProceso,Secuencia,Tipo,Mensaje,CodNomina, codnominaparcial) values(" + Motor.CrearParam(dcInsMensaje, "NumVinculacion") + "," + Motor.CrearParam(dcInsMensaje, "CodProceso")
                        + "," + Motor.CrearParam(dcInsMensaje, "Secuencia") + "," + Motor.CrearParam(dcInsMensaje, "Tipo") + "," + Motor.CrearParam(dcInsMensaje, "Mensaje") + "," + Motor.CrearParam(dcInsMensaje, "CodNomina")
                        + "," + Motor.CrearParam(dcInsMensaje, "codNominaParcial") + ")";
                Motor.ValorParam(dcInsMensaje, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcInsMensaje, "CodProceso", (int)CodProceso);
                Motor.ValorParam(dcInsMensaje, "Secuencia", Secuencia);
                Motor.ValorParam(dcInsMensaje, "Tipo", Tipo);
                Motor.ValorParam(dcInsMensaje, "Mensaje", Mensaje);
                Motor.ValorParam(dcInsMensaje, "CodNomina", CodNomina);

                // A missing partial payroll code (the default "", null or whitespace) is stored as
                // DBNull.Value, giving a database NULL instead of an empty or blank string; any
                // other text is stored as given.
                if (!string.IsNullOrWhiteSpace(codNominaParcial))
                    Motor.ValorParam(dcInsMensaje, "codNominaParcial", codNominaParcial);
                else
                    Motor.ValorParam(dcInsMensaje, "codNominaParcial", DBNull.Value);
                Motor.EjecutarNoQuery(dcInsMensaje);
            }
        }

        public void InsertarCosteoMensaje(decimal NumVinculacion, string CodCargo, string Grado, decimal Secuencia, string Mensaje)
        {
            // Writes one costing message row. Every key, including the vinculación, is an
            // argument, so it does not rely on dNumVinculacion; Secuencia is supplied by the
            // caller.
            using (dcInsCosteoMensaje = Motor.CrearCommand(cnBD))
            {
                dcInsCosteoMensaje.CommandText = "Insert into CosteoMensaje_TCL (NumVinculacion,CodCargo,Grado,Secuencia,Mensaje) values(" + Motor.CrearParam(dcInsCosteoMensaje, "NumVinculacion") + "," + Motor.CrearParam(dcInsCosteoMensaje, "CodCargo")
                        + "," + Motor.CrearParam(dcInsCosteoMensaje, "Grado") + "," + Motor.CrearParam(dcInsCosteoMensaje, "Secuencia") + "," + Motor.CrearParam(dcInsCosteoMensaje, "Mensaje") + ")";

                Motor.ValorParam(dcInsCosteoMensaje, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(dcInsCosteoMensaje, "CodCargo", CodCargo);
                Motor.ValorParam(dcInsCosteoMensaje, "Grado", Grado);
                Motor.ValorParam(dcInsCosteoMensaje, "Secuencia", Secuencia);
                Motor.ValorParam(dcInsCosteoMensaje, "Mensaje", Mensaje);
                Motor.EjecutarNoQuery(dcInsCosteoMensaje);
            }
        }

        public void EliminarMensaje(enumProcesoL CodProceso, string CodNomina)
        {
            // Clears the current dNumVinculacion's messages for one process and payroll code, the
            // same scope MaxSecuenciaMensaje filters on; messages for other processes or payroll
            // codes remain.
            using (dcDelMensaje = Motor.CrearCommand(cnBD))
            {
                dcDelMensaje.CommandText = "Delete from LiquidacionMensaje_TCL where NumVinculacion= " + Motor.CrearParam(dcDelMensaje, "NumVinculacion") + " and CodProceso= " + Motor.CrearParam(dcDelMensaje, "CodProceso")
                        + " and CodNomina=" + Motor.CrearParam(dcDelMensaje, "CodNomina"); ;
                Motor.ValorParam(dcDelMensaje, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcDelMensaje, "CodProceso", (int)CodProceso);
                Motor.ValorParam(dcDelMensaje, "CodNomina", CodNomina);
                Motor.EjecutarNoQuery(dcDelMensaje);
            }
        }

        public void EliminarCosteoMensaje(decimal NumVinculacion, string CodCargo, string Grado)
        {
            // Removes all costing messages for a vinculación, cargo and grade, across every
            // sequence; its keys are the ones InsertarCosteoMensaje writes, apart from Secuencia.
            using (dcDelCosteoMensaje = Motor.CrearCommand(cnBD))
            {
                dcDelCosteoMensaje.CommandText = "Delete from CosteoMensaje_TCL where NumVinculacion= " + Motor.CrearParam(dcDelCosteoMensaje, "NumVinculacion") + " and CodCargo= " + Motor.CrearParam(dcDelCosteoMensaje, "CodCargo")
                        + " and Grado= " + Motor.CrearParam(dcDelCosteoMensaje, "Grado");

                Motor.ValorParam(dcDelCosteoMensaje, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(dcDelCosteoMensaje, "CodCargo", CodCargo);
                Motor.ValorParam(dcDelCosteoMensaje, "Grado", Grado);
                Motor.EjecutarNoQuery(dcDelCosteoMensaje);
            }
        }
    }
}
