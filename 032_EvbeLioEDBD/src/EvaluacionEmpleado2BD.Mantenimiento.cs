/*
 * Writes and reads rows of the EvaluacionEmpleado2_TED table through the Motor helper of BaseBD,
 * using the command, adapter and data set fields of the partial class. The single-row methods copy
 * each argument into a named parameter of a prepared command (dcIns2, dcUpd, dcUpd2, dcUpd3,
 * dcSel, dcDel), run it, and then record an audit trail entry whose text lists the values sent.
 * The listing methods instead build a SELECT that joins five tables, add one predicate for each
 * nonzero filter value, and load the result into a new filter data set. Seleccionar fills the data
 * set that DataSource reads, so it must run before DataSource shows the selected row.
 */
using System;
using System.Data;
using System.Data.Common;
using EVROLIN.HG.BD;

namespace EvbeLio.ED.BD
{
    ///<summary>
    ///Clase EvaluacionEmpleado2
    ///</summary>

    public partial class EvaluacionEmpleado2BD : BaseBD
    {
        #region Metodos
        /// <summary>
        /// Inserts one evaluation row through dcIns2. The audit text is built first, and it calls
        /// ToString on every argument, including the object ones, so a null reference throws before
        /// any parameter is set or any command runs. The names given to ValorParam must match the
        /// parameters defined on dcIns2; here the origin and level values go to "EvaluacionOrigen"
        /// and "CargoEmpresaNivel", not to the names the update commands use.
        /// </summary>
        public void Insertar(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, string Tipo, decimal VinculacionDet, decimal NumVinculacion, DateTime FechaCorte, decimal CodCiudad, decimal CodEvaluacionMotivo, decimal CodEmpleadoJefeInmediato, string EmpleoJefeInmediato, string AreaJefeInmediato, object CodEmpleadoEvaluador, object EmpleoEvaluador, object AreaEvaluador, DateTime FechaIni, DateTime FechaFin, decimal Dias, object FechaFirma, decimal CalificacionControlInterno, string Obs, decimal CalificacionEvaluacion, decimal CalificacionFinal, string PlanMejoramiento, string Estado, string CodCargoEmpresa, object FechaCompromisos, object EvaluacionOrigen, object ReferenciaOrigen, int CargoEmpresaNivel)
        {
            string Consulta;
            // Some audit labels differ from the parameter names: CodCargoEmpresa is logged as
            // CodCargoEmpresaEval, EvaluacionOrigen as CodEvaluacionOrigen and CargoEmpresaNivel
            // as nivelCargoEmpresa. Dates are written with the DateTime's default ToString.
            Consulta = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString() + " Tipo=" + Tipo.ToString() + " VinculacionDet=" + VinculacionDet.ToString() + " NumVinculacion=" + NumVinculacion.ToString() + " FechaCorte=" + FechaCorte.ToString() + " CodCiudad=" + CodCiudad.ToString() + " CodEvaluacionMotivo=" + CodEvaluacionMotivo.ToString() + " CodEmpleadoJefeInmediato=" + CodEmpleadoJefeInmediato.ToString() + " EmpleoJefeInmediato=" + EmpleoJefeInmediato.ToString() + " AreaJefeInmediato=" + AreaJefeInmediato.ToString() + " CodEmpleadoEvaluador=" + CodEmpleadoEvaluador.ToString() + " EmpleoEvaluador=" + EmpleoEvaluador.ToString() + " AreaEvaluador=" + AreaEvaluador.ToString() + " FechaIni=" + FechaIni.ToString() + " FechaFin=" + FechaFin.ToString() + " Dias=" + Dias.ToString() + " FechaFirma=" + FechaFirma.ToString() + " CalificacionControlInterno=" + CalificacionControlInterno.ToString() + " Obs=" + Obs.ToString() + " CalificacionEvaluacion=" + CalificacionEvaluacion.ToString() + " CalificacionFinal=" + CalificacionFinal.ToString() + " PlanMejoramiento=" + PlanMejoramiento.ToString() + " Estado=" + Estado.ToString() + " CodCargoEmpresaEval=" + CodCargoEmpresa.ToString() + " FechaCompromisos=" + FechaCompromisos.ToString() + " CodEvaluacionOrigen=" + EvaluacionOrigen.ToString() + " ReferenciaOrigen=" + ReferenciaOrigen.ToString() + " nivelCargoEmpresa=" + CargoEmpresaNivel.ToString();
            Motor.ValorParam(dcIns2, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcIns2, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcIns2, "Secuencia", Secuencia);
            Motor.ValorParam(dcIns2, "Tipo", Tipo);
            Motor.ValorParam(dcIns2, "VinculacionDet", VinculacionDet);
            Motor.ValorParam(dcIns2, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcIns2, "FechaCorte", FechaCorte);
            Motor.ValorParam(dcIns2, "CodCiudad", CodCiudad);
            Motor.ValorParam(dcIns2, "CodEvaluacionMotivo", CodEvaluacionMotivo);
            Motor.ValorParam(dcIns2, "CodEmpleadoJefeInmediato", CodEmpleadoJefeInmediato);
            Motor.ValorParam(dcIns2, "EmpleoJefeInmediato", EmpleoJefeInmediato);
            Motor.ValorParam(dcIns2, "AreaJefeInmediato", AreaJefeInmediato);
            Motor.ValorParam(dcIns2, "CodEmpleadoEvaluador", CodEmpleadoEvaluador);
            Motor.ValorParam(dcIns2, "EmpleoEvaluador", EmpleoEvaluador);
            Motor.ValorParam(dcIns2, "AreaEvaluador", AreaEvaluador);
            Motor.ValorParam(dcIns2, "FechaIni", FechaIni);
            Motor.ValorParam(dcIns2, "FechaFin", FechaFin);
            Motor.ValorParam(dcIns2, "Dias", Dias);
            Motor.ValorParam(dcIns2, "FechaFirma", FechaFirma);
            Motor.ValorParam(dcIns2, "CalificacionControlInterno", CalificacionControlInterno);
            Motor.ValorParam(dcIns2, "Obs", Obs);
            Motor.ValorParam(dcIns2, "CalificacionEvaluacion", CalificacionEvaluacion);
            Motor.ValorParam(dcIns2, "CalificacionFinal", CalificacionFinal);
            Motor.ValorParam(dcIns2, "PlanMejoramiento", PlanMejoramiento);
            Motor.ValorParam(dcIns2, "Estado", Estado);
            // The CodCargoEmpresa argument fills the CodCargoEmpresaEval parameter, which is the
            // column the listing queries join to CargoEmpresa_TPP.CodCargoEmpresa.
            Motor.ValorParam(dcIns2, "CodCargoEmpresaEval", CodCargoEmpresa);
            Motor.ValorParam(dcIns2,"FechaCompromisos",FechaCompromisos);
            Motor.ValorParam(dcIns2, "EvaluacionOrigen", EvaluacionOrigen);
            Motor.ValorParam(dcIns2, "ReferenciaOrigen", ReferenciaOrigen);
            Motor.ValorParam(dcIns2, "CargoEmpresaNivel", CargoEmpresaNivel);
            Motor.EjecutarNoQuery(dcIns2);
            // The audit entry is written only after EjecutarNoQuery returns, so an insert that
            // throws leaves no entry with operation code "I".
            Motor.Auditoria.Pista(CodEmpleado, "ED", "EvaluacionEmpleado2", "I", Consulta);
        }

        /// <summary>
        /// Updates an evaluation row through dcUpd with the same data as Insertar.
        /// NivelCargoEmpresa, CodEvaluacionOrigen and ReferenciaOrigen come in as objects and go
        /// under those names. For the same data, dcUpd therefore uses different parameter names
        /// than dcIns2. As in Insertar, a null argument throws while the audit text is built.
        /// </summary>
        public void Actualizar(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, string Tipo, decimal VinculacionDet, decimal NumVinculacion, DateTime FechaCorte, decimal CodCiudad, decimal CodEvaluacionMotivo, decimal CodEmpleadoJefeInmediato, string EmpleoJefeInmediato, string AreaJefeInmediato, object CodEmpleadoEvaluador, object EmpleoEvaluador, object AreaEvaluador, DateTime FechaIni, DateTime FechaFin, decimal Dias, object FechaFirma, decimal CalificacionControlInterno, string Obs, decimal CalificacionEvaluacion, decimal CalificacionFinal, string PlanMejoramiento, string Estado, string CodCargoEmpresa, object FechaCompromisos, object NivelCargoEmpresa, object CodEvaluacionOrigen, object ReferenciaOrigen)
        {
            string Consulta;
            Consulta = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString() + " Tipo=" + Tipo.ToString() + " VinculacionDet=" + VinculacionDet.ToString() + " NumVinculacion=" + NumVinculacion.ToString() + " FechaCorte=" + FechaCorte.ToString() + " CodCiudad=" + CodCiudad.ToString() + " CodEvaluacionMotivo=" + CodEvaluacionMotivo.ToString() + " CodEmpleadoJefeInmediato=" + CodEmpleadoJefeInmediato.ToString() + " EmpleoJefeInmediato=" + EmpleoJefeInmediato.ToString() + " AreaJefeInmediato=" + AreaJefeInmediato.ToString() + " CodEmpleadoEvaluador=" + CodEmpleadoEvaluador.ToString() + " EmpleoEvaluador=" + EmpleoEvaluador.ToString() + " AreaEvaluador=" + AreaEvaluador.ToString() + " FechaIni=" + FechaIni.ToString() + " FechaFin=" + FechaFin.ToString() + " Dias=" + Dias.ToString() + " FechaFirma=" + FechaFirma.ToString() + " CalificacionControlInterno=" + CalificacionControlInterno.ToString() + " Obs=" + Obs.ToString() + " CalificacionEvaluacion=" + CalificacionEvaluacion.ToString() + " CalificacionFinal=" + CalificacionFinal.ToString() + " PlanMejoramiento=" + PlanMejoramiento.ToString() + " Estado=" + Estado.ToString() + " CodCargoEmpresaEval=" + CodCargoEmpresa.ToString() + " FechaCompromisos=" + FechaCompromisos.ToString() + " NivelCargoEmpresa=" + NivelCargoEmpresa.ToString() + " CodEvaluacionOrigen=" + CodEvaluacionOrigen.ToString() + " ReferenciaOrigen=" + ReferenciaOrigen.ToString();
            Motor.ValorParam(dcUpd, "Tipo", Tipo);
            Motor.ValorParam(dcUpd, "VinculacionDet", VinculacionDet);
            Motor.ValorParam(dcUpd, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcUpd, "FechaCorte", FechaCorte);
            Motor.ValorParam(dcUpd, "CodCiudad", CodCiudad);
            Motor.ValorParam(dcUpd, "CodEvaluacionMotivo", CodEvaluacionMotivo);
            Motor.ValorParam(dcUpd, "CodEmpleadoJefeInmediato", CodEmpleadoJefeInmediato);
            Motor.ValorParam(dcUpd, "EmpleoJefeInmediato", EmpleoJefeInmediato);
            Motor.ValorParam(dcUpd, "AreaJefeInmediato", AreaJefeInmediato);
            Motor.ValorParam(dcUpd, "CodEmpleadoEvaluador", CodEmpleadoEvaluador);
            Motor.ValorParam(dcUpd, "EmpleoEvaluador", EmpleoEvaluador);
            Motor.ValorParam(dcUpd, "AreaEvaluador", AreaEvaluador);
            Motor.ValorParam(dcUpd, "FechaIni", FechaIni);
            Motor.ValorParam(dcUpd, "FechaFin", FechaFin);
            Motor.ValorParam(dcUpd, "Dias", Dias);
            Motor.ValorParam(dcUpd, "FechaFirma", FechaFirma);
            Motor.ValorParam(dcUpd, "CalificacionControlInterno", CalificacionControlInterno);
            Motor.ValorParam(dcUpd, "Obs", Obs);
            Motor.ValorParam(dcUpd, "CalificacionEvaluacion", CalificacionEvaluacion);
            Motor.ValorParam(dcUpd, "CalificacionFinal", CalificacionFinal);
            Motor.ValorParam(dcUpd, "PlanMejoramiento", PlanMejoramiento);
            Motor.ValorParam(dcUpd, "Estado", Estado);
            Motor.ValorParam(dcUpd, "CodCargoEmpresaEval", CodCargoEmpresa);
            Motor.ValorParam(dcUpd, "FechaCompromisos",FechaCompromisos);
            // These are the identifying values CodEvaluacion, CodEmpleado and Secuencia, the same
            // three that Seleccionar and Borrar take to address a single row.
            Motor.ValorParam(dcUpd, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcUpd, "Secuencia", Secuencia);
            Motor.ValorParam(dcUpd,"NivelCargoEmpresa", NivelCargoEmpresa);
            Motor.ValorParam(dcUpd, "CodEvaluacionOrigen", CodEvaluacionOrigen);
            Motor.ValorParam(dcUpd, "ReferenciaOrigen", ReferenciaOrigen);
            Motor.EjecutarNoQuery(dcUpd);
            // Logged with operation code "U", the same code Actualizar2 and ActualizarFechas use.
            // In the audit trail, only the fields listed in the text tell the three update paths
            // apart.
            Motor.Auditoria.Pista(CodEmpleado, "ED", "EvaluacionEmpleado2", "U", Consulta);
        }

        /// <summary>
        /// Does the same update as Actualizar through dcUpd2 and adds one more value,
        /// FechaNotificacion. Every other value goes under the same parameter name as in
        /// Actualizar.
        /// </summary>
        public void Actualizar2(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, 
            string Tipo, decimal VinculacionDet, decimal NumVinculacion, DateTime FechaCorte, decimal CodCiudad, 
            decimal CodEvaluacionMotivo, decimal CodEmpleadoJefeInmediato, string EmpleoJefeInmediato, string AreaJefeInmediato, 
            object CodEmpleadoEvaluador, object EmpleoEvaluador, object AreaEvaluador, DateTime FechaIni, 
            DateTime FechaFin, decimal Dias, object FechaFirma, decimal CalificacionControlInterno, 
            string Obs, decimal CalificacionEvaluacion, decimal CalificacionFinal, string PlanMejoramiento, 
            string Estado, string CodCargoEmpresa, object FechaCompromisos, object NivelCargoEmpresa, object CodEvaluacionOrigen, object ReferenciaOrigen, object FechaNotificacion)
        {
            string Consulta;
            Consulta = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString() + " Tipo=" + Tipo.ToString() + " VinculacionDet=" + VinculacionDet.ToString() + " NumVinculacion=" + NumVinculacion.ToString() + " FechaCorte=" + FechaCorte.ToString() + " CodCiudad=" + CodCiudad.ToString() + " CodEvaluacionMotivo=" + CodEvaluacionMotivo.ToString() + " CodEmpleadoJefeInmediato=" + CodEmpleadoJefeInmediato.ToString() + " EmpleoJefeInmediato=" + EmpleoJefeInmediato.ToString() + " AreaJefeInmediato=" + AreaJefeInmediato.ToString() + " CodEmpleadoEvaluador=" + CodEmpleadoEvaluador.ToString() + " EmpleoEvaluador=" + EmpleoEvaluador.ToString() + " AreaEvaluador=" + AreaEvaluador.ToString() + " FechaIni=" + FechaIni.ToString() + " FechaFin=" + FechaFin.ToString() + " Dias=" + Dias.ToString() + " FechaFirma=" + FechaFirma.ToString() + " CalificacionControlInterno=" + CalificacionControlInterno.ToString() + " Obs=" + Obs.ToString() + " CalificacionEvaluacion=" + CalificacionEvaluacion.ToString() + " CalificacionFinal=" + CalificacionFinal.ToString() + " PlanMejoramiento=" + PlanMejoramiento.ToString() + " Estado=" + Estado.ToString() + " CodCargoEmpresaEval=" + CodCargoEmpresa.ToString() + " FechaCompromisos=" + FechaCompromisos.ToString() + " NivelCargoEmpresa=" + NivelCargoEmpresa.ToString() + " CodEvaluacionOrigen=" + CodEvaluacionOrigen.ToString() + " ReferenciaOrigen=" + ReferenciaOrigen.ToString() + "FechaNotificacion" + FechaNotificacion.ToString();
            Motor.ValorParam(dcUpd2, "Tipo", Tipo);
            Motor.ValorParam(dcUpd2, "VinculacionDet", VinculacionDet);
            Motor.ValorParam(dcUpd2, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcUpd2, "FechaCorte", FechaCorte);
            Motor.ValorParam(dcUpd2, "CodCiudad", CodCiudad);
            Motor.ValorParam(dcUpd2, "CodEvaluacionMotivo", CodEvaluacionMotivo);
            Motor.ValorParam(dcUpd2, "CodEmpleadoJefeInmediato", CodEmpleadoJefeInmediato);
            Motor.ValorParam(dcUpd2, "EmpleoJefeInmediato", EmpleoJefeInmediato);
            Motor.ValorParam(dcUpd2, "AreaJefeInmediato", AreaJefeInmediato);
            Motor.ValorParam(dcUpd2, "CodEmpleadoEvaluador", CodEmpleadoEvaluador);
            Motor.ValorParam(dcUpd2, "EmpleoEvaluador", EmpleoEvaluador);
            Motor.ValorParam(dcUpd2, "AreaEvaluador", AreaEvaluador);
            Motor.ValorParam(dcUpd2, "FechaIni", FechaIni);
            Motor.ValorParam(dcUpd2, "FechaFin", FechaFin);
            Motor.ValorParam(dcUpd2, "Dias", Dias);
            Motor.ValorParam(dcUpd2, "FechaFirma", FechaFirma);
            Motor.ValorParam(dcUpd2, "CalificacionControlInterno", CalificacionControlInterno);
            Motor.ValorParam(dcUpd2, "Obs", Obs);
            Motor.ValorParam(dcUpd2, "CalificacionEvaluacion", CalificacionEvaluacion);
            Motor.ValorParam(dcUpd2, "CalificacionFinal", CalificacionFinal);
            Motor.ValorParam(dcUpd2, "PlanMejoramiento", PlanMejoramiento);
            Motor.ValorParam(dcUpd2, "Estado", Estado);
            Motor.ValorParam(dcUpd2, "CodCargoEmpresaEval", CodCargoEmpresa);
            Motor.ValorParam(dcUpd2, "FechaCompromisos", FechaCompromisos);
            Motor.ValorParam(dcUpd2, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcUpd2, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcUpd2, "Secuencia", Secuencia);
            Motor.ValorParam(dcUpd2, "NivelCargoEmpresa", NivelCargoEmpresa);
            Motor.ValorParam(dcUpd2, "CodEvaluacionOrigen", CodEvaluacionOrigen);
            Motor.ValorParam(dcUpd2, "ReferenciaOrigen", ReferenciaOrigen);
            // FechaNotificacion is set only on dcUpd2 and dcUpd3. The insert and dcUpd never
            // receive it.
            Motor.ValorParam(dcUpd2, "FechaNotificacion", FechaNotificacion);
            Motor.EjecutarNoQuery(dcUpd2);
            Motor.Auditoria.Pista(CodEmpleado, "ED", "EvaluacionEmpleado2", "U", Consulta);
        }

        /// <summary>
        /// Updates only the three date values through dcUpd3. It takes CodEvaluacion and
        /// CodEmpleado as identifying values and sets no Secuencia, unlike the full updates.
        /// </summary>
        public void ActualizarFechas(decimal CodEvaluacion, decimal CodEmpleado, 
            object FechaFirma, object FechaCompromisos, object FechaNotificacion)
        {
            string Consulta;
            // The audit text lists only the identifying values and the three dates, since these
            // are all the parameters this update sends.
            Consulta = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " FechaFirma=" + FechaFirma.ToString() + " FechaCompromisos=" + FechaCompromisos.ToString() + "FechaNotificacion" + FechaNotificacion.ToString();
            Motor.ValorParam(dcUpd3, "FechaFirma", FechaFirma);
            Motor.ValorParam(dcUpd3, "FechaCompromisos", FechaCompromisos);
            Motor.ValorParam(dcUpd3, "FechaNotificacion", FechaNotificacion);
            Motor.ValorParam(dcUpd3, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcUpd3, "CodEmpleado", CodEmpleado);
            Motor.EjecutarNoQuery(dcUpd3);
            Motor.Auditoria.Pista(CodEmpleado, "ED", "EvaluacionEmpleado2", "U", Consulta);
        }

        /// <summary>
        /// Sets dcSel's three parameters, then loads the result into table EvaluacionEmpleado2_TED
        /// of dsEvaluacionEmpleado2 through daDatos; DataSource returns that same table. This read
        /// is audited with operation code "S". The listing methods below write no audit entry.
        /// </summary>
        public void Seleccionar(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia)
        {
            string Consulta;
            Consulta = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString();
            Motor.ValorParam(dcSel, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcSel, "Secuencia", Secuencia);
            Motor.CargarDatos(dsEvaluacionEmpleado2, daDatos, "EvaluacionEmpleado2_TED");
            Motor.Auditoria.Pista(CodEmpleado, "ED", "EvaluacionEmpleado2", "S", Consulta);
        }

        /// <summary>
        /// Consulta las evaluaciones 
        /// </summary>
        public void SeleccionarEvaluacionesAdministrativos(decimal CodEvaluacion, decimal CodEmpleado, decimal CodEvaluacionMotivo)
        {
            // Lists evaluations of class 1 (CODEVALUACIONCLASE = 1) whose
            // EvaluacionEmpleado2_TED.Estado is not 'A'. Each row is joined to its evaluation,
            // employee, company position and reason. A zero argument leaves that filter out, so
            // all zeros lists every row that passes the fixed conditions.
            string Consulta;
            Consulta = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " CodEvaluacionMotivo=" + CodEvaluacionMotivo.ToString();
            String sqlComun;
            String cadenaPredicado = "";
            string strAnd = " and ";

            // The FROM list is comma-separated, with the join conditions in WHERE, so these act as
            // inner joins. A row without a matching evaluation, position, employee or reason is
            // dropped from the result.
            sqlComun = "SELECT EvaluacionEmpleado2_TED.CodEvaluacion, EvaluacionEmpleado2_TED.CodEmpleado, EvaluacionEmpleado2_TED.Secuencia, EvaluacionEmpleado2_TED.Tipo, Evaluacion_TED.Evaluacion, Empleado_VIPP.Empleado, CargoEmpresa_TPP.CargoEmpresa, EvaluacionEmpleado2_TED.FechaCorte, EvaluacionMotivo_TED.EvaluacionMotivo, EvaluacionEmpleado2_TED.CalificacionEvaluacion, EvaluacionEmpleado2_TED.CalificacionFinal, Evaluacion_TED.Estado, EvaluacionEmpleado2_TED.Estado EstadoEE, Evaluacion_TED.FechaIni, EvaluacionEmpleado2_TED.FechaIni as FechaInicial, EvaluacionEmpleado2_TED.FechaFin as FechaFinal FROM Evaluacion_TED, EvaluacionEmpleado2_TED, CargoEmpresa_TPP, Empleado_VIPP, EvaluacionMotivo_TED where Evaluacion_TED.CodEvaluacion = EvaluacionEmpleado2_TED.CodEvaluacion and EvaluacionEmpleado2_TED.CodCargoEmpresaEval = CargoEmpresa_TPP.CodCargoEmpresa " +
                " and EvaluacionEmpleado2_TED.CodEmpleado = Empleado_VIPP.CodEmpleado and EvaluacionEmpleado2_TED.CodEvaluacionMotivo = EvaluacionMotivo_TED.CodEvaluacionMotivo and EvaluacionEmpleado2_TED.Estado <> 'A' and Evaluacion_TED.CODEVALUACIONCLASE = 1 ";

            // The zero test compares text. 0m prints "0" and skips the filter, but a zero that
            // carries decimal places, such as 0.00m, prints "0.00" and adds a predicate on that
            // value.
            if (CodEvaluacion.ToString() != "0")
            {
                // The base query ends without a connector, so each predicate brings its own
                // leading strAnd. Example: CodEvaluacion 5, CodEmpleado 0 and CodEvaluacionMotivo
                // 3 give " and EvaluacionEmpleado2_TED.CodEvaluacion=" + Numero("5") + " And
                // EvaluacionEmpleado2_TED.CodEvaluacionMotivo=" + Numero("3").
                cadenaPredicado = strAnd + "EvaluacionEmpleado2_TED.CodEvaluacion=" + Motor.Sql.Numero(CodEvaluacion.ToString());
                // After the first predicate, strAnd changes only in case. SQL keywords ignore
                // case, so every predicate is joined with AND.
                strAnd = " And ";
            }
            if (CodEmpleado.ToString() != "0")
            {
                cadenaPredicado = cadenaPredicado + strAnd + "EvaluacionEmpleado2_TED.CodEmpleado=" + Motor.Sql.Numero(CodEmpleado.ToString());
                strAnd = " And ";
            }
            if (CodEvaluacionMotivo.ToString() != "0")
            {
                cadenaPredicado = cadenaPredicado + strAnd + "EvaluacionEmpleado2_TED.CodEvaluacionMotivo=" + Motor.Sql.Numero(CodEvaluacionMotivo.ToString());
                strAnd = " And ";
            }
            // Each call creates a new command, filter data set and adapter and assigns them to the
            // class fields, replacing whatever an earlier listing left there.
            dcSelFiltro = Motor.CrearCommand(cnBD);
            dsFiltro = new EvaluacionEmpleado2FltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
            // The statement is the base text followed by the predicates. With every filter zero,
            // it is the base text alone.
            dcSelFiltro.CommandText = sqlComun + cadenaPredicado;
            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);
            dcSelFiltro.Dispose();
            dsFiltro.Dispose();
        }

        /// <summary>
        /// Builds a command whose text holds only AND predicates and no SELECT. CommandText starts
        /// empty and gains " AND CODEVALUACION = " followed by what CrearParam returns, and
        /// likewise for the other two codes. Because the result begins with " AND ", it works only
        /// when appended to a statement that already has a WHERE condition. Only strictly positive
        /// values add a predicate; zero and negatives are skipped. Example: (4, 0, 2) yields the
        /// CODEVALUACION and CODEVALUACIONMOTIVO predicates with two parameters.
        /// </summary>
        public IDbCommand CargarFiltro(decimal CodEvaluacion, decimal CodEmpleado, decimal CodEvaluacionMotivo)
        {
            IDbCommand dcFiltro = Motor.CrearCommand(cnBD);
            {

                if (CodEvaluacion != 0 && CodEvaluacion > 0) dcFiltro.CommandText = dcFiltro.CommandText + " AND CODEVALUACION = " + Motor.CrearParam(dcFiltro, "CODEVALUACION", CodEvaluacion);

                if (CodEmpleado != 0 && CodEmpleado > 0) dcFiltro.CommandText = dcFiltro.CommandText + " AND CODEMPLEADO = " + Motor.CrearParam(dcFiltro, "CODEMPLEADO", CodEmpleado);

                if (CodEvaluacionMotivo != 0 && CodEvaluacionMotivo > 0) dcFiltro.CommandText = dcFiltro.CommandText + " AND CODEVALUACIONMOTIVO = " + Motor.CrearParam(dcFiltro, "CODEVALUACIONMOTIVO", CodEvaluacionMotivo);

                return dcFiltro;
            }


        }

        /// <summary>
        /// Lists the same rows as SeleccionarEvaluacionesAdministrativos, without the
        /// Evaluacion_TED.FechaIni column, and adds an evaluator filter. A nonzero dCodEvaluador
        /// matches rows where that employee is either the immediate boss or the assigned evaluator.
        /// </summary>
        public void SeleccionarEvaluacionAdmin(decimal dCodEvaluacion, decimal dCodEvaluador, decimal dCodEmpleado, decimal dCodEvaluacionMotivo)
        {
            string Consulta;
            Consulta = " CodEvaluacion=" + dCodEvaluacion.ToString() + " CodEvaluador=" + dCodEvaluador.ToString() + " CodEmpleado=" + dCodEmpleado.ToString() + " CodEvaluacionMotivo=" + dCodEvaluacionMotivo.ToString();
            String sqlComun;
            String cadenaPredicado = "";
            string strAnd = " and ";

            sqlComun = "SELECT EvaluacionEmpleado2_TED.CodEvaluacion, EvaluacionEmpleado2_TED.CodEmpleado, EvaluacionEmpleado2_TED.Secuencia, EvaluacionEmpleado2_TED.Tipo, Evaluacion_TED.Evaluacion, Empleado_VIPP.Empleado, CargoEmpresa_TPP.CargoEmpresa, EvaluacionEmpleado2_TED.FechaCorte, EvaluacionMotivo_TED.EvaluacionMotivo, EvaluacionEmpleado2_TED.CalificacionEvaluacion, EvaluacionEmpleado2_TED.CalificacionFinal, Evaluacion_TED.Estado, EvaluacionEmpleado2_TED.Estado EstadoEE, EvaluacionEmpleado2_TED.FechaIni as FechaInicial, EvaluacionEmpleado2_TED.FechaFin as FechaFinal FROM Evaluacion_TED, EvaluacionEmpleado2_TED, CargoEmpresa_TPP, Empleado_VIPP, EvaluacionMotivo_TED where Evaluacion_TED.CodEvaluacion = EvaluacionEmpleado2_TED.CodEvaluacion and EvaluacionEmpleado2_TED.CodCargoEmpresaEval = CargoEmpresa_TPP.CodCargoEmpresa " +
                " and EvaluacionEmpleado2_TED.CodEmpleado = Empleado_VIPP.CodEmpleado and EvaluacionEmpleado2_TED.CodEvaluacionMotivo = EvaluacionMotivo_TED.CodEvaluacionMotivo And EvaluacionEmpleado2_TED.Estado <> 'A' and Evaluacion_TED.CODEVALUACIONCLASE = 1 ";
            
            if (dCodEvaluacion.ToString() != "0")
            {
                cadenaPredicado = strAnd + "EvaluacionEmpleado2_TED.CodEvaluacion=" + Motor.Sql.Numero(dCodEvaluacion.ToString());
                strAnd = " And ";
            }
            if (dCodEvaluador.ToString() != "0")
            {
                // The parentheses make the OR pair bind as one condition. Without them, AND would
                // bind tighter, and rows for other evaluations or employees could match on the
                // evaluator column alone. Example: evaluator 12 with employee 30 adds " And
                // (…CodEmpleadoJefeInmediato=" + Numero("12") + " OR …CODEMPLEADOEVALUADOR=" +
                // Numero("12") + ")  And …CodEmpleado=" + Numero("30").
                cadenaPredicado = cadenaPredicado + strAnd + "(EvaluacionEmpleado2_TED.CodEmpleadoJefeInmediato=" + Motor.Sql.Numero(dCodEvaluador.ToString()) + " OR EvaluacionEmpleado2_TED.CODEMPLEADOEVALUADOR=" + Motor.Sql.Numero(dCodEvaluador.ToString()) + ") ";
                strAnd = " And ";
            }
            if (dCodEmpleado.ToString() != "0")
            {
                cadenaPredicado = cadenaPredicado + strAnd + "EvaluacionEmpleado2_TED.CodEmpleado=" + Motor.Sql.Numero(dCodEmpleado.ToString());
                strAnd = " And ";
            }
            if (dCodEvaluacionMotivo.ToString() != "0")
            {
                cadenaPredicado = cadenaPredicado + strAnd + "EvaluacionEmpleado2_TED.CodEvaluacionMotivo=" + Motor.Sql.Numero(dCodEvaluacionMotivo.ToString());
                strAnd = " And ";
            }
            // As in the other listings, the command, data set and adapter fields are replaced on
            // each call, and the rows go to the "Filtro" table.
            dcSelFiltro = Motor.CrearCommand(cnBD);
            dsFiltro = new EvaluacionEmpleado2FltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
            dcSelFiltro.CommandText = sqlComun + cadenaPredicado;
            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);
            dcSelFiltro.Dispose();
            dsFiltro.Dispose();
        }

        /// <summary>
        /// Deletes through dcDel, using the same three identifying values as Seleccionar. The audit
        /// entry with code "D" follows only a delete that returned without throwing.
        /// </summary>
        public void Borrar(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia)
        {
            string Consulta;
            Consulta = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString();
            Motor.ValorParam(dcDel, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcDel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcDel, "Secuencia", Secuencia);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista(CodEmpleado, "ED", "EvaluacionEmpleado2", "D", Consulta);
        }

        #endregion Metodos

        #region Propiedades

        /// <summary>
        /// Returns the EvaluacionEmpleado2_TED table of dsEvaluacionEmpleado2 as Seleccionar last
        /// filled it, without running a query. If the data set has no table by that name, the
        /// indexer yields null.
        /// </summary>
        public DataTable DataSource
        {
            get { return dsEvaluacionEmpleado2.Tables["EvaluacionEmpleado2_TED"]; }
        }
        #endregion Propiedades

        /// <summary>
        /// Object overload of the listing. It uses the same joins but keeps evaluations of class 2
        /// and has no condition on Estado, so rows with Estado 'A' are included, and it selects no
        /// period dates. Each argument's ToString is compared with "0", so a null argument throws,
        /// while a boxed integral or decimal zero, or the string "0", skips its filter.
        /// </summary>
        public void CargarFiltro(object CodEvaluacion, object CodEmpleado, object CodEvaluacionMotivo)
        {
            String sqlComun;
            String cadenaPredicado = "";
            string strAnd = " and ";

            sqlComun = "select EvaluacionEmpleado2_TED.CodEvaluacion, EvaluacionEmpleado2_TED.CodEmpleado, EvaluacionEmpleado2_TED.Secuencia, EvaluacionEmpleado2_TED.Tipo, Evaluacion_TED.Evaluacion, Empleado_VIPP.Empleado, CargoEmpresa_TPP.CargoEmpresa, EvaluacionEmpleado2_TED.FechaCorte, EvaluacionMotivo_TED.EvaluacionMotivo, EvaluacionEmpleado2_TED.CalificacionEvaluacion, EvaluacionEmpleado2_TED.CalificacionFinal, Evaluacion_TED.Estado, EvaluacionEmpleado2_TED.Estado EstadoEE FROM Evaluacion_TED, EvaluacionEmpleado2_TED, CargoEmpresa_TPP, Empleado_VIPP, EvaluacionMotivo_TED where Evaluacion_TED.CodEvaluacion = EvaluacionEmpleado2_TED.CodEvaluacion and EvaluacionEmpleado2_TED.CodCargoEmpresaEval = CargoEmpresa_TPP.CodCargoEmpresa" +
                " and EvaluacionEmpleado2_TED.CodEmpleado = Empleado_VIPP.CodEmpleado and EvaluacionEmpleado2_TED.CodEvaluacionMotivo = EvaluacionMotivo_TED.CodEvaluacionMotivo and Evaluacion_TED.codevaluacionclase=2";

            // The base query ends with codevaluacionclase=2 and no connector, so each predicate
            // again brings its own leading " and ", which becomes " And " after the first one.
            if (CodEvaluacion.ToString() != "0")
            {
                cadenaPredicado = strAnd + "EvaluacionEmpleado2_TED.CodEvaluacion=" + Motor.Sql.Numero(CodEvaluacion.ToString());
                strAnd = " And ";
            }
            if (CodEmpleado.ToString() != "0")
            {
                cadenaPredicado = cadenaPredicado + strAnd + "EvaluacionEmpleado2_TED.CodEmpleado=" + Motor.Sql.Numero(CodEmpleado.ToString());
                strAnd = " And ";
            }
            if (CodEvaluacionMotivo.ToString() != "0")
            {
                cadenaPredicado = cadenaPredicado + strAnd + "EvaluacionEmpleado2_TED.CodEvaluacionMotivo=" + Motor.Sql.Numero(CodEvaluacionMotivo.ToString());
                strAnd = " And ";
            }
            // The fields are replaced and the rows loaded into "Filtro" just as in the decimal
            // listings. Only the base query differs.
            dcSelFiltro = Motor.CrearCommand(cnBD);
            dsFiltro = new EvaluacionEmpleado2FltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
            dcSelFiltro.CommandText = sqlComun + cadenaPredicado;
            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);
            dcSelFiltro.Dispose();
            dsFiltro.Dispose();
        }
    }
}
