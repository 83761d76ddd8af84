/*
 * Reads, updates and deletes rows of VinculacionDet_TPP and a few related tables through the
 * shared Motor object. Each write checks a permission with Motor.Seguridad.Permiso, binds values
 * into a prepared command field with Motor.ValorParam, and runs it with Motor.EjecutarNoQuery.
 * Most row updates reload the row with Seleccionar before and after running. They serialize both
 * states to JSON and send them to Motor.Auditoria.Pista as the audit trail. BorrarHistorico ties
 * several members together: it reads the row's DetOrigen and start date, then moves the origin
 * row's dates with ActualizarAdelante or ActualizarAtras before deleting. The remaining methods
 * build SQL text, either as filtered result sets or as single values read with Motor.LeerEscalar.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    public partial class VinculacionDetBD : BaseBD
    {
        //Métodos del motor.
        public void BorrarHistorico(decimal NumVinculacion, decimal VinculacionDet, DateTime FechaIni, DateTime FechaFin)
        {
            // Loads the row into dsVinculacionDet so its state before deletion can be serialized
            // for the audit entry written at the end.
            Seleccionar(NumVinculacion, VinculacionDet, false);
            decimal DetOrigen;
            string fBase;
            // The before-image must be taken here, ahead of any update or delete, because the row
            // no longer exists by the time Pista runs.
            string _OldObj = Motor.Auditoria.SerializarJson(dsVinculacionDet.Tables["VinculacionDet_TPP"]);
            // ObtenerDetOrigen passes "0" to LeerEscalar as its fallback, so a row without an
            // origin yields 0 here and skips the origin adjustment. A non-numeric value would make
            // decimal.Parse throw before anything is changed.
            DetOrigen = decimal.Parse(ObtenerDetOrigen(NumVinculacion, VinculacionDet));
            // Only a detail derived from another detail (non-zero DetOrigen) causes the origin
            // row's dates to be changed before the delete.
            if (DetOrigen != 0)
            {
                // The origin's start date travels through ToString and DateTime.Parse, both using
                // the current culture, before being compared with FechaIni.
                fBase = ObtenerFechaIni(NumVinculacion, DetOrigen).ToString();
                // If the deleted detail starts before its origin, the origin row gets FechaIni
                // through ActualizarAdelante. Otherwise the origin gets FechaFin through
                // ActualizarAtras. For example, with the origin starting on the 10th and the
                // deleted detail on the 3rd, the first branch runs with the 3rd.
                if (FechaIni < DateTime.Parse(fBase))
                {
                    // The code is compared as text. Only "1" picks the overload that also sends
                    // CodVinculacionNovedad 1 to dcUpdRegistro3. A missing row returns " " from
                    // ObtenerCodVinculacionNovedad, so it takes the three-argument branch.
                    if (ObtenerCodVinculacionNovedad(NumVinculacion, VinculacionDet) == "1")
                        ActualizarAdelante(NumVinculacion, DetOrigen, FechaIni, 1);
                    else
                        ActualizarAdelante(NumVinculacion, DetOrigen, FechaIni);
                }
                else
                    ActualizarAtras(NumVinculacion, DetOrigen, FechaFin);
            }
            // Borrar and the dcDel command both receive the same two key values; Borrar runs
            // first.
            Borrar(NumVinculacion, VinculacionDet);
            // The delete permission is checked at this point, after the update methods above have
            // each checked "U" for themselves.
            Motor.Seguridad.Permiso("VinculacionDet", "D");
            Motor.ValorParam(dcDel, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcDel, "VinculacionDet", VinculacionDet);
            Motor.EjecutarNoQuery(dcDel);
            // The new-value argument is empty because the row is gone; only the snapshot from
            // before the delete is recorded.
            Motor.Auditoria.Pista(NumVinculacion, "PP", "VinculacionDet", "D", "", _OldObj);

        }

        /// <summary>
        /// Runs dcDelLiquidacion for every row of the given NumVinculacion under the "Liquidacion"
        /// delete permission. The key is logged as plain text instead of a JSON snapshot.
        /// </summary>
        public void EjecutarBorrarLiquidadcion(decimal NumVinculacion)
        {
            // For NumVinculacion 15 the audit text is " NumVinculacion=15".
            string mensajePista = " NumVinculacion=" + NumVinculacion.ToString();
            Motor.Seguridad.Permiso("Liquidacion", "D");
            Motor.ValorParam(dcDelLiquidacion, "NumVinculacion", NumVinculacion);
            Motor.EjecutarNoQuery(dcDelLiquidacion);
            Motor.Auditoria.Pista(NumVinculacion, "PP", "Liquidacion", "D", "", mensajePista);
        }

        /// <summary>
        /// FechaFin and FechaFinLiq are typed object rather than DateTime, so the caller is not
        /// limited to a date value when binding them to dcUpdRegistro.
        /// </summary>
        public void ActualizarRegistro(decimal NumVinculacion, decimal VinculacionDet, object FechaFin, object FechaFinLiq, decimal TipoReg)
        {
            // Parameters are bound before Seleccionar runs, and the bound values stay on
            // dcUpdRegistro until EjecutarNoQuery uses them below.
            Motor.Seguridad.Permiso("VinculacionDet", "U");
            Motor.ValorParam(dcUpdRegistro, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcUpdRegistro, "VinculacionDet", VinculacionDet);
            Motor.ValorParam(dcUpdRegistro, "FechaFin", FechaFin);
            Motor.ValorParam(dcUpdRegistro, "FechaFinLiq", FechaFinLiq);
            Motor.ValorParam(dcUpdRegistro, "TipoReg", TipoReg);
            // This first reload gives the before-image; the second reload after the update gives
            // the after-image. Both are needed for the audit pair.
            Seleccionar(NumVinculacion, VinculacionDet, false);
            string _OldObj = Motor.Auditoria.SerializarJson(dsVinculacionDet.Tables["VinculacionDet_TPP"]);
            Motor.EjecutarNoQuery(dcUpdRegistro);
            Seleccionar(NumVinculacion, VinculacionDet, false);
            // The after-image is read from the VinculacionDet_TPP table of
            // dsVinculacionDetAuditoria, while the before-image came from dsVinculacionDet.
            string _Obj = Motor.Auditoria.SerializarJson(dsVinculacionDetAuditoria.Tables["VinculacionDet_TPP"]);
            // Pista receives the new snapshot first and the old one second.
            Motor.Auditoria.Pista(NumVinculacion, "PP", "VinculacionDet", "U", _Obj, _OldObj);
        }

        /// <summary>
        /// Sends FechaIni to dcUpdRegistro2 for one detail and audits the row before and after.
        /// BorrarHistorico calls it for the origin row when the deleted detail started earlier and
        /// its novedad code is not "1".
        /// </summary>
        public void ActualizarAdelante(decimal NumVinculacion, decimal VinculacionDet, DateTime FechaIni)
        {
            Motor.Seguridad.Permiso("VinculacionDet", "U");
            Motor.ValorParam(dcUpdRegistro2, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcUpdRegistro2, "VinculacionDet", VinculacionDet);
            Motor.ValorParam(dcUpdRegistro2, "FechaIni", FechaIni);
            Seleccionar(NumVinculacion, VinculacionDet, false);
            string _OldObj = Motor.Auditoria.SerializarJson(dsVinculacionDet.Tables["VinculacionDet_TPP"]);
            Motor.EjecutarNoQuery(dcUpdRegistro2);
            Seleccionar(NumVinculacion, VinculacionDet, false);
            string _Obj = Motor.Auditoria.SerializarJson(dsVinculacionDetAuditoria.Tables["VinculacionDet_TPP"]);
            Motor.Auditoria.Pista(NumVinculacion, "PP", "VinculacionDet", "U", _Obj, _OldObj);
        }

        /// <summary>
        /// Same sequence as the three-argument overload, but through dcUpdRegistro3 with
        /// CodVinculacionNovedad bound as well. BorrarHistorico calls it with the value 1.
        /// </summary>
        public void ActualizarAdelante(decimal NumVinculacion, decimal VinculacionDet, DateTime FechaIni, decimal CodVinculacionNovedad)
        {
            Motor.Seguridad.Permiso("VinculacionDet", "U");
            Motor.ValorParam(dcUpdRegistro3, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcUpdRegistro3, "VinculacionDet", VinculacionDet);
            Motor.ValorParam(dcUpdRegistro3, "FechaIni", FechaIni);
            Motor.ValorParam(dcUpdRegistro3, "CodVinculacionNovedad", CodVinculacionNovedad);
            Seleccionar(NumVinculacion, VinculacionDet, false);
            string _OldObj = Motor.Auditoria.SerializarJson(dsVinculacionDet.Tables["VinculacionDet_TPP"]);
            Motor.EjecutarNoQuery(dcUpdRegistro3);
            Seleccionar(NumVinculacion, VinculacionDet, false);
            string _Obj = Motor.Auditoria.SerializarJson(dsVinculacionDetAuditoria.Tables["VinculacionDet_TPP"]);
            Motor.Auditoria.Pista(NumVinculacion, "PP", "VinculacionDet", "U", _Obj, _OldObj);
        }

        /// <summary>
        /// Sends FechaFin to dcUpdRegistro4 for one detail, with the same before/after audit
        /// pattern. BorrarHistorico uses it when the deleted detail does not start before its
        /// origin.
        /// </summary>
        public void ActualizarAtras(decimal NumVinculacion, decimal VinculacionDet, DateTime FechaFin)
        {
            Motor.Seguridad.Permiso("VinculacionDet", "U");
            Motor.ValorParam(dcUpdRegistro4, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcUpdRegistro4, "VinculacionDet", VinculacionDet);
            Motor.ValorParam(dcUpdRegistro4, "FechaFin", FechaFin);
            Seleccionar(NumVinculacion, VinculacionDet, false);
            string _OldObj = Motor.Auditoria.SerializarJson(dsVinculacionDet.Tables["VinculacionDet_TPP"]);
            Motor.EjecutarNoQuery(dcUpdRegistro4);
            Seleccionar(NumVinculacion, VinculacionDet, false);
            string _Obj = Motor.Auditoria.SerializarJson(dsVinculacionDetAuditoria.Tables["VinculacionDet_TPP"]);
            Motor.Auditoria.Pista(NumVinculacion, "PP", "VinculacionDet", "U", _Obj, _OldObj);

        }

        /// <summary>
        /// Runs dcUpdEstadoProSeleccion for the three keys under the AspiranteXProcesoSeleccion_TSP
        /// update permission. The audit entry is keyed by CodEmpleado and uses the five-argument
        /// Pista overload.
        /// </summary>
        public void ActualizarEstadoAspiranteProceso_TSP(decimal CodProcesoSeleccion, decimal CodProcesoSeleccionDet, decimal CodEmpleado)
        {
            // The logged text lists the keys instead of a snapshot, e.g. " CodProcesoSeleccion=3
            // CodProcesoSeleccionDet=1 CodEmpleado=77".
            string _OldObj = " CodProcesoSeleccion=" + CodProcesoSeleccion.ToString() + " CodProcesoSeleccionDet=" + CodProcesoSeleccionDet.ToString() + " CodEmpleado=" + CodEmpleado.ToString();
            Motor.Seguridad.Permiso("AspiranteXProcesoSeleccion_TSP", "U");
            Motor.ValorParam(dcUpdEstadoProSeleccion, "CodProcesoSeleccion", CodProcesoSeleccion);
            Motor.ValorParam(dcUpdEstadoProSeleccion, "CodProcesoSeleccionDet", CodProcesoSeleccionDet);
            Motor.ValorParam(dcUpdEstadoProSeleccion, "CodEmpleado", CodEmpleado);
            Motor.EjecutarNoQuery(dcUpdEstadoProSeleccion);
            Motor.Auditoria.Pista(CodEmpleado, "PP", "AspiranteXProcesoSeleccion_TSP", "U", _OldObj);
        }

        /// <summary>
        /// Sends FechaFin to dcUpdVinculacionDetHist and records before and after snapshots. The
        /// key is bound under the parameter name NumVinCulacion, spelled as written here.
        /// </summary>
        public void ActualizaVinculacionDetHistorico(decimal NumVinCulacion, decimal VinculacionDet, Object FechaFin)
        {
            Motor.Seguridad.Permiso("VinculacionDet", "U");
            Motor.ValorParam(dcUpdVinculacionDetHist, "NumVinCulacion", NumVinCulacion);
            Motor.ValorParam(dcUpdVinculacionDetHist, "VinculacionDet", VinculacionDet);
            Motor.ValorParam(dcUpdVinculacionDetHist, "FechaFin", FechaFin);
            Seleccionar(NumVinCulacion, VinculacionDet, false);
            string _OldObj = Motor.Auditoria.SerializarJson(dsVinculacionDet.Tables["VinculacionDet_TPP"]);
            Motor.EjecutarNoQuery(dcUpdVinculacionDetHist);
            Seleccionar(NumVinCulacion, VinculacionDet, false);
            string _Obj = Motor.Auditoria.SerializarJson(dsVinculacionDetAuditoria.Tables["VinculacionDet_TPP"]);
            Motor.Auditoria.Pista(NumVinCulacion, "PP", "VinculacionDet", "U", _Obj, _OldObj);

        }

        /// <summary>
        /// Runs dcUpdVinculacionDetTiempo for a whole NumVinculacion under the "U" permission,
        /// without loading any row. Calling ToString on a null Fecha or FechaIniLiq throws before
        /// any work is done.
        /// </summary>
        public void BorrarEnTiempoVinculacionDetHistorico(decimal NumVinculacion, Object Fecha, Object FechaIniLiq)
        {
            // The message labels Fecha as FechaIni and logs both dates as text, because no
            // snapshot is taken for this bulk change.
            string _OldObj = " NumVinculacion=" + NumVinculacion.ToString() + "FechaIniLiq=" + FechaIniLiq.ToString() + " FechaIni=" + Fecha.ToString();
            Motor.Seguridad.Permiso("VinculacionDet", "U");
            Motor.ValorParam(dcUpdVinculacionDetTiempo, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcUpdVinculacionDetTiempo, "Fecha", Fecha);
            Motor.ValorParam(dcUpdVinculacionDetTiempo, "FechaIniLiq", FechaIniLiq);
            Motor.EjecutarNoQuery(dcUpdVinculacionDetTiempo);
            Motor.Auditoria.Pista(NumVinculacion, "PP", "VinculacionDet", "U", _OldObj);
        }

        /// <summary>
        /// Sends TipoReg to dcUpdVinculacionDetAct for one detail and audits the row before and
        /// after the change.
        /// </summary>
        public void ActualizarEstadoaConfirmado(decimal NumVinculacion, decimal VinculacionDet, decimal TipoReg)
        {
            Motor.Seguridad.Permiso("VinculacionDet", "U");
            Motor.ValorParam(dcUpdVinculacionDetAct, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcUpdVinculacionDetAct, "VinculacionDet", VinculacionDet);
            Motor.ValorParam(dcUpdVinculacionDetAct, "TipoReg", TipoReg);
            Seleccionar(NumVinculacion, VinculacionDet, false);
            string _OldObj = Motor.Auditoria.SerializarJson(dsVinculacionDet.Tables["VinculacionDet_TPP"]);
            Motor.EjecutarNoQuery(dcUpdVinculacionDetAct);
            Seleccionar(NumVinculacion, VinculacionDet, false);
            string _Obj = Motor.Auditoria.SerializarJson(dsVinculacionDetAuditoria.Tables["VinculacionDet_TPP"]);
            Motor.Auditoria.Pista(NumVinculacion, "PP", "VinculacionDet", "U", _Obj, _OldObj);
        }

        /// <summary>
        /// Updates the header row through dcUpdVinculacionAct under the VinculacionDet update
        /// permission. A VinculacionBD sharing the same Motor reloads the header around the change
        /// and is disposed when the using block ends.
        /// </summary>
        public void ActualizarEstadoaConfirmadoVinculacion(decimal NumVinculacion)
        {
            Motor.Seguridad.Permiso("VinculacionDet", "U");
            using (VinculacionBD enBD = new VinculacionBD(Motor))
            {
                enBD.Seleccionar(NumVinculacion);
                // Both snapshots read the Vinculacion_TPP table of dsVinculacionAuditoria, taken
                // after enBD.Seleccionar and before and after the update.
                string _OldObj = Motor.Auditoria.SerializarJson(dsVinculacionAuditoria.Tables["Vinculacion_TPP"]);
                Motor.ValorParam(dcUpdVinculacionAct, "NumVinculacion", NumVinculacion);
                Motor.EjecutarNoQuery(dcUpdVinculacionAct);
                enBD.Seleccionar(NumVinculacion);
                string _Obj = Motor.Auditoria.SerializarJson(dsVinculacionAuditoria.Tables["Vinculacion_TPP"]);
                // This Pista overload carries no key value, unlike the detail updates, which pass
                // NumVinculacion.
                Motor.Auditoria.Pista("PP", "Vinculacion", "U", _Obj, _OldObj);
            }
        }

        /// <summary>
        /// Loads rows of a joined detail listing into a new VinculacionDetFltDs. Each filter
        /// argument whose text is not empty adds an equality condition with a bound parameter. A
        /// null argument throws on ToString. For CodEsquema "3", every other code "", Inactivos 0,
        /// both flags false and expOrden "Empleado", the added text is " and V.CodVinculacionEstado
        /// = 1 and VD.CodEsquema=&lt;param&gt; and vd.fechaini is not null Order By Empleado".
        /// </summary>
        public void CargarFiltro(Object NumVinculacion, Object CodEsquema, Object CodDedicacionLaboral, Object CodNivelContratacion, Object CodFrecuencia, Object CodTurno, Object CodGrupoRiesgo, Object CodArea, Object CodVinculacionNovedad, Object CodVinculacionTipo, Object CodDependencia, Object CodCentroCosto, string expOrden, decimal Inactivos,  bool OrigenHistoricos, bool Retroactivos)
        {
            string fBase;
            string filtro = "";
            Motor.Seguridad.Permiso("VinculacionDet", "S");
            // The join goes through eight tables. A detail with no matching row in any of them,
            // such as a missing CargoEmpresa, does not appear in the result.
            fBase = "Select VD.CodEmpleado CodEmpleado, VD.NumVinculacion NumVinculacion, "
                        + " VinculacionDet, Empleado, FechaIni, FechaFin, "
                        + " Esquema, "
                        + " NivelContratacion, VinculacionNovedad, VinculacionTipo, CargoEmpresa, Grado, Basico, VD.FechaCreacion FechaCreacion, FechaIniLiq, "
                        + " FechaFinLiq, "
                        + " FechaLiqRetroActivo, "
                        + " TipoReg "
                        + " From VinculacionDet_TPP VD, Empleado_VIPP E, Vinculacion_TPP V, Esquema_TCL ES, NivelContratacion_TPP NC, VinculacionNovedad_TPP VN, VinculacionTipo_TPP VT, CargoEmpresa_TPP CE "
                        + "Where E.CodEmpleado = VD.CodEmpleado "
                        + " and V.NumVinculacion = VD.NumVinculacion"
                        + " and VD.CodEmpleado = V.CodEmpleado"
                        + " and ES.CodEsquema = VD.CodEsquema"
                        + " and NC.CodNivelContratacion = VD.CodNivelContratacion"
                        + " and VN.CodVinculacionNovedad = VD.CodVinculacionNovedad"
                        + " and VT.CodVinculacionTipo = VD.CodVinculacionTipo"
                        + " and CE.CodCargoEmpresa = VD.CodCargoEmpresa ";

            // A fresh command is created into the dcSelFiltro field before the filters are built,
            // because CrearParam attaches each parameter to it and returns the text placed in the
            // SQL.
            dcSelFiltro = Motor.CrearCommand(cnBD);
            if (NumVinculacion.ToString() != "") filtro += " and VD.NumVinculacion=" + Motor.CrearParam(dcSelFiltro, "NumVinculacion", NumVinculacion.ToString());
            // Zero selects state 1; any other value selects state 2 only, a narrower set than
            // CargarFiltroII uses.
            if(Inactivos== 0)
                filtro += " and V.CodVinculacionEstado = 1";
            else
                filtro += " and V.CodVinculacionEstado = 2";
            if (CodEsquema.ToString() != "") filtro += " and VD.CodEsquema=" + Motor.CrearParam(dcSelFiltro, "CodEsquema", CodEsquema.ToString());
            if (CodDedicacionLaboral.ToString() != "") filtro += " and VD.CodDedicacionLaboral=" + Motor.CrearParam(dcSelFiltro, "CodDedicacionLaboral", CodDedicacionLaboral.ToString());
            if (CodNivelContratacion.ToString() != "") filtro += " and VD.CodNivelContratacion=" + Motor.CrearParam(dcSelFiltro, "CodNivelContratacion", CodNivelContratacion.ToString());
            if (CodFrecuencia.ToString() != "") filtro += " and VD.CodFrecuencia=" + Motor.CrearParam(dcSelFiltro, "CodFrecuencia", CodFrecuencia.ToString());
            if (CodTurno.ToString() != "") filtro += " and VD.CodTurno=" + Motor.CrearParam(dcSelFiltro, "CodTurno", CodTurno.ToString());
            if (CodGrupoRiesgo.ToString() != "") filtro += " and VD.CodGrupoRiesgo=" + Motor.CrearParam(dcSelFiltro, "CodGrupoRiesgo", CodGrupoRiesgo.ToString());
            if (CodArea.ToString() != "") filtro += " and VD.CodArea=" + Motor.CrearParam(dcSelFiltro, "CodArea", CodArea.ToString());
            if (CodVinculacionNovedad.ToString() != "") filtro += " and VD.CodVinculacionNovedad=" + Motor.CrearParam(dcSelFiltro, "CodVinculacionNovedad", CodVinculacionNovedad.ToString());
            if (CodVinculacionTipo.ToString() != "") filtro += " and VD.CodVinculacionTipo=" + Motor.CrearParam(dcSelFiltro, "CodVinculacionTipo", CodVinculacionTipo.ToString());
            if (CodDependencia.ToString() != "") filtro += " and VD.CodDependencia=" + Motor.CrearParam(dcSelFiltro, "CodDependencia", CodDependencia.ToString());
            if (CodCentroCosto.ToString() != "") filtro += " and VD.CodCentroCosto=" + Motor.CrearParam(dcSelFiltro, "CodCentroCosto", CodCentroCosto.ToString());
            // OrigenHistoricos restricts the list to details with Origen 6.
            if (OrigenHistoricos) filtro += " and VD.Origen=6";
            // Retroactivos keeps only details with neither start nor end date; otherwise every
            // detail without a start date is excluded.
            if (Retroactivos) filtro += " and vd.fechaini is null and vd.fechafin is null";
            else
                filtro += " and vd.fechaini is not null";
            // The dataset is created before validation because its Filtro table supplies the
            // column names that expOrden must match.
            dsFiltro = new VinculacionDetFltDs();
            // The sort expression is pasted into the SQL rather than bound, so it is accepted only
            // after EsOrdenValido checks it. An invalid expression throws ArgumentException before
            // any query runs.
            if (!EsOrdenValido(expOrden, dsFiltro.Tables["Filtro"]))
                throw new System.ArgumentException("Expresión de orden no válida.", "expOrden");
            filtro += " Order By " + expOrden;
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
            dcSelFiltro.CommandText = fBase + filtro;
            // The result lands in the Filtro table; the command and dataset are disposed right
            // after loading.
            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);
            dcSelFiltro.Dispose();
            dsFiltro.Dispose();
        }

        /// <summary>
        /// Accepts a comma-separated list in which each item is a column, optionally with a
        /// letters-only alias and a dot, followed by an optional ASC or DESC in any case. The
        /// column must contain only letters, digits and underscores and exist in tabla. For
        /// example, "VD.FechaIni desc, Empleado" passes; "Empleado ASC X" fails with three tokens;
        /// "E1.Empleado" fails on the digit in the alias.
        /// </summary>
        private static bool EsOrdenValido(string expOrden, DataTable tabla)
        {
            // An empty, whitespace-only or null expression, or a missing table, is rejected
            // outright.
            if (string.IsNullOrWhiteSpace(expOrden) || tabla == null) return false;
            foreach (string parte in expOrden.Split(','))
            {
                // Splitting on spaces and tabs with empty entries removed lets extra spacing pass.
                // A trailing comma leaves an empty item, which gives zero tokens and fails.
                string[] t = parte.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (t.Length == 0 || t.Length > 2) return false;
                string columna = t[0];
                // LastIndexOf takes the final dot, so in "a.b.Col" the prefix "a.b" contains a dot
                // and fails the letters-only test.
                int punto = columna.LastIndexOf('.');
                if (punto >= 0)
                {
                    string prefijo = columna.Substring(0, punto);
                    if (prefijo.Length == 0 || !prefijo.All(char.IsLetter)) return false;
                    columna = columna.Substring(punto + 1);
                }
                if (columna.Length == 0 || !columna.All(c => char.IsLetterOrDigit(c) || c == '_') || !tabla.Columns.Contains(columna)) return false;
                if (t.Length == 2 && !t[1].Equals("ASC", StringComparison.OrdinalIgnoreCase) && !t[1].Equals("DESC", StringComparison.OrdinalIgnoreCase)) return false;
            }
            return true;
        }

        //Filtro 
        public IDbCommand CargarFiltroII(Object NumVinculacion, Object CodEsquema, Object CodDedicacionLaboral, Object CodNivelContratacion, Object CodFrecuencia, Object CodTurno, Object CodGrupoRiesgo, Object CodArea, Object CodVinculacionNovedad, Object CodVinculacionTipo, Object CodDependencia, Object CodCentroCosto, decimal Inactivos, bool OrigenHistoricos, bool Retroactivos)
        {
            // Builds a command whose text holds only conditions, each starting with " and ",
            // appended to whatever text CrearCommand gives. Column names are unqualified and no
            // ORDER BY is added. The caller must add the SELECT and WHERE, and the command is
            // returned undisposed.
            IDbCommand Cmd;
            Cmd = Motor.CrearCommand(cnBD);
            {
                if (NumVinculacion.ToString() != "") Cmd.CommandText = Cmd.CommandText + " and NumVinculacion=" + Motor.CrearParam(Cmd, "NumVinculacion", NumVinculacion.ToString());
                // A non-zero Inactivos here matches states 2, 4, 5 and 6, unlike CargarFiltro,
                // which matches state 2 alone.
                if (Inactivos == 0)
                    Cmd.CommandText += " and CodVinculacionEstado = 1";
                else
                    Cmd.CommandText += " and CodVinculacionEstado in(2, 4, 5, 6)";
                if (CodEsquema.ToString() != "") Cmd.CommandText = Cmd.CommandText + " and CodEsquema=" + Motor.CrearParam(Cmd, "CodEsquema", CodEsquema.ToString());
                if (CodDedicacionLaboral.ToString() != "") Cmd.CommandText = Cmd.CommandText + " and CodDedicacionLaboral=" + Motor.CrearParam(Cmd, "CodDedicacionLaboral", CodDedicacionLaboral.ToString());
                if (CodNivelContratacion.ToString() != "") Cmd.CommandText = Cmd.CommandText + " and CodNivelContratacion=" + Motor.CrearParam(Cmd, "CodNivelContratacion", CodNivelContratacion.ToString());
                if (CodFrecuencia.ToString() != "") Cmd.CommandText = Cmd.CommandText + " and CodFrecuencia=" + Motor.CrearParam(Cmd, "CodFrecuencia", CodFrecuencia.ToString());
                if (CodTurno.ToString() != "") Cmd.CommandText = Cmd.CommandText + " and CodTurno=" + Motor.CrearParam(Cmd, "CodTurno", CodTurno.ToString());
                if (CodGrupoRiesgo.ToString() != "") Cmd.CommandText = Cmd.CommandText + " and CodGrupoRiesgo=" + Motor.CrearParam(Cmd, "CodGrupoRiesgo", CodGrupoRiesgo.ToString());
                if (CodArea.ToString() != "") Cmd.CommandText = Cmd.CommandText + " and CodArea=" + Motor.CrearParam(Cmd, "CodArea", CodArea.ToString());
                if (CodVinculacionNovedad.ToString() != "") Cmd.CommandText = Cmd.CommandText + " and CodVinculacionNovedad=" + Motor.CrearParam(Cmd, "CodVinculacionNovedad", CodVinculacionNovedad.ToString());
                if (CodVinculacionTipo.ToString() != "") Cmd.CommandText = Cmd.CommandText + " and CodVinculacionTipo=" + Motor.CrearParam(Cmd, "CodVinculacionTipo", CodVinculacionTipo.ToString());
                if (CodDependencia.ToString() != "") Cmd.CommandText = Cmd.CommandText + " and CodDependencia=" + Motor.CrearParam(Cmd, "CodDependencia", CodDependencia.ToString());
                if (CodCentroCosto.ToString() != "") Cmd.CommandText = Cmd.CommandText + " and CodCentroCosto=" + Motor.CrearParam(Cmd, "CodCentroCosto", CodCentroCosto.ToString());
                // The Origen and date conditions follow the same rules as in CargarFiltro.
                if (OrigenHistoricos) Cmd.CommandText += " and Origen=6";
                if (Retroactivos) Cmd.CommandText += " and fechaini is null and fechafin is null";
                else Cmd.CommandText += " and fechaini is not null";
            }
            return Cmd;
        }


        /// <summary>
        /// Fills the VinculacionDet_TPP table of dsVinculacionDet with every detail whose FechaIni
        /// lies between the two dates, both ends included. The dates go through ToShortDateString
        /// in the current culture and then Motor.Sql.Fecha. NumVinculacion is concatenated directly
        /// into the text.
        /// </summary>
        public void SeleccionarxFecha(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin)
        {
            Motor.Seguridad.Permiso("VinculacionDet", "S");
            string fBase = "Select CodEmpleado,VinculacionDet,NumVinculacion,FechaIni,FechaFin,CodEsquema,CodCargoEmpresa,CodNivelContratacion,CodFrecuencia,CodDedicacionLaboral,CodCentroCosto,Basico,CodTurno,CodSituacionLaboral,CodEncargo,BasicoEncargo,CodGrupoRiesgo,CodSucursal,CodDependencia,ManejaPuntos,CodVinculacionNovedad,CodArea,CodCiudadUbicacionLaboral,TipoReg,RefNumVinculacion,RealVinculacionDet,RefVinculacionDet,CodAreaEducativa,CodAreaEducativaTecnica,CodNivelEducacion,CodNivelDicta,CodVinculacionTipo,Obs,CodActoAdministrativo,FechaActoAdministrativo,NumeroActoAdministrativo,FechaCreacion,Usuario,HorasTrab,Grado,GradoEncargo,FechaIniLiq,FechaFinLiq,Origen,DetOrigen,DetOrigen2,FechaLiqRetroActivo "
                            + "From VinculacionDet_TPP "
                            + "Where NumVinculacion =" + NumVinculacion.ToString()
                            + " and FechaIni between " + Motor.Sql.Fecha(FechaIni.ToShortDateString())
                            + " and " + Motor.Sql.Fecha(FechaFin.ToShortDateString())
                            + "";
            IDbCommand dcSelVinculacionDet = Motor.CrearCommand(cnBD);
            IDbDataAdapter daVinculacionDet = Motor.CrearDataAdapter(dcSelVinculacionDet);
            dcSelVinculacionDet.CommandText = fBase;
            Motor.CargarDatos(dsVinculacionDet, daVinculacionDet, "VinculacionDet_TPP", true);
            // Only the command is disposed here; the loaded rows stay in dsVinculacionDet for
            // later callers.
            dcSelVinculacionDet.Dispose();
            dcSelVinculacionDet = null;
        }

        /// <summary>
        /// Returns true when the vinculacion has no detail with TipoReg 4, since the "" fallback
        /// comes back when the query finds nothing. One or more such details make it false.
        /// </summary>
        public bool VerificaNoConfirmado(decimal NumVinculacion)
        {
            string fBase = "Select TipoReg From VinculacionDet_TPP where NumVinculacion = " + NumVinculacion.ToString() + " and TipoReg = 4";
            string Obj = Motor.LeerEscalar(fBase, "").ToString();
            if (Obj == "")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns false for null or non-numeric input, which is parsed with the invariant culture.
        /// Otherwise the query reads Activo with a null value mapped to 'N'. Any other non-empty
        /// value gives true; "S" returns true, and so does a lowercase "n".
        /// </summary>
        public bool VerificaNivelContratacionActivo(Object CodNivelContratacion)
        {
            decimal codigo;
            if (CodNivelContratacion == null || !decimal.TryParse(CodNivelContratacion.ToString(), NumberStyles.Number, CultureInfo.InvariantCulture, out codigo))
                return false;
            string fBase = "Select " + Motor.Sql.SiNulo("Activo", "'N'") + " From NivelContratacion_TPP where CodNivelContratacion = " + codigo.ToString(CultureInfo.InvariantCulture);
            string Valor = Motor.LeerEscalar(fBase, "").ToString();
            if (Valor == "" || Valor == "N")
                return false;
            else
                return true;
        }
        /// <summary>
        /// Finds the single vinculacion of an employee whose entry date, truncated to the day,
        /// equals Fecha and that was not retired before Fecha. Unretired means retirement is not
        /// confirmed, is null, or was confirmed with RetiroFecha on or after Fecha. It throws when
        /// more than one matches.
        /// </summary>
        public decimal ObtenerVinculacionxFecha(decimal CodEmpleado, DateTime Fecha)
        {
            string fBase = " Select count(*) from Vinculacion_TPP Where CodEmpleado=" + CodEmpleado.ToString()
                + " and " + Motor.Sql.TruncDate("FechaIngresoEmpresa") + " = " + Motor.Sql.Fecha(Fecha.ToShortDateString())
                + " and ( (RetiroConfirmado='S' and RetiroFecha>=" + Motor.Sql.Fecha(Fecha.ToShortDateString()) + ") or (RetiroConfirmado<>'S' or RetiroConfirmado is null))";
            // The count is checked first so that two overlapping vinculaciones raise an error
            // instead of reading one of them.
            decimal Numero = decimal.Parse(Motor.LeerEscalar(fBase, "0").ToString());
            if (Numero > 1)
                throw new System.ApplicationException("El Empleado tiene 2 Vinculaciones que se cruzan para esta Fecha=" + Fecha.ToShortDateString() + ", CodEmpleado=" + CodEmpleado.ToString());
            else
            {
                // The same conditions are reused to read the number itself. With a count of 0, the
                // fallback "0" becomes 0 below and raises the "no vinculaciones" error.
                fBase = " Select NumVinculacion from Vinculacion_TPP Where CodEmpleado=" + CodEmpleado.ToString()
                    + " and " + Motor.Sql.TruncDate("FechaIngresoEmpresa") + " = " + Motor.Sql.Fecha(Fecha.ToShortDateString())
                    + " and ( (RetiroConfirmado='S' and RetiroFecha>=" + Motor.Sql.Fecha(Fecha.ToShortDateString()) + ") or (RetiroConfirmado<>'S' or RetiroConfirmado is null))";
            }
            Numero = decimal.Parse(Motor.LeerEscalar(fBase, "0").ToString());
            if (Numero == 0)
                throw new System.ApplicationException("El Empleado no tiene Vinculaciones para esta Fecha=" + Fecha.ToShortDateString() + ", CodEmpleado=" + CodEmpleado.ToString());
            return Numero;
        }

        public bool VinculacionActiva(decimal NumVinculacion)
        {
            // The fallback 2 means a missing vinculacion reads as state "2" and returns false.
            // Only state "1" counts as active.
            string Valor = Motor.LeerEscalar(" Select CodVinculacionEstado From Vinculacion_TPP Where NumVinculacion=" + Motor.Sql.Numero(NumVinculacion.ToString()), 2).ToString();
            if (Valor == "1")//Si estado es activo
                return true;
            else
                return false;
        }

        public bool VinculacionActivaNoConfiramada(decimal NumVinculacion)
        {
            // States "1" and "4" both return true; a missing row gives "2" and returns false.
            string Valor = Motor.LeerEscalar(" Select CodVinculacionEstado From Vinculacion_TPP Where NumVinculacion=" + Motor.Sql.Numero(NumVinculacion.ToString()), 2).ToString();
            if (Valor == "1"  || Valor=="4")
                return true;
            else
                return false;
        }

        public bool EsVinculacionNoConfirmada(decimal NumVinculacion)
        {
            // Only state "4" returns true.
            string Valor = Motor.LeerEscalar(" Select CodVinculacionEstado From Vinculacion_TPP Where NumVinculacion=" + Motor.Sql.Numero(NumVinculacion.ToString()), 2).ToString();
            if (Valor == "4")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Reads TipoReg and Origen separately. Returns true when TipoReg is 4 or Origen is 6 or 8.
        /// A missing row yields "" from both queries and returns false.
        /// </summary>
        public bool ValidarBorrarReg(decimal NumVinculacion, decimal VinculacionDet)
        {
            string fBase = "Select TipoReg From VinculacionDet_TPP where NumVinculacion = " + NumVinculacion.ToString() + " and VinculacionDet=" + VinculacionDet.ToString();
            string fBase2 = "Select Origen From VinculacionDet_TPP where NumVinculacion = " + NumVinculacion.ToString() + " and VinculacionDet=" + VinculacionDet.ToString();
            string Valor = Motor.LeerEscalar(fBase, "").ToString();
            string Valor2 = Motor.LeerEscalar(fBase2, "").ToString();
            if (Valor == "4" || Valor2 == "6" || Valor2 == "8")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the detail whose period strictly contains FechaIni: it starts before FechaIni
        /// and ends after it or has no end. The detail also must have no Liquidacion_TCL row in
        /// state 'H'. If none qualifies, the "" fallback is returned.
        /// </summary>
        public string BuscarVinculacionDetRompeFecha(decimal NumVinculacion, string FechaIni)
        {
            string fBase = "Select VinculacionDet From VinculacionDet_TPP Vd Where Vd.NumVinculacion = " + NumVinculacion.ToString() +
                           " and Vd.FechaIni <" + Motor.Sql.Fecha(FechaIni) + " and (Vd.FechaFin > " + Motor.Sql.Fecha(FechaIni) + " or Vd.FechaFin is null) and not exists(Select * from Liquidacion_TCL L " +
                           "Where L.NumVinculacion=Vd.NumVinculacion and L.VinculacionDet=Vd.VinculacionDet and L.Estado='H')";

            string Vinculacion = Motor.LeerEscalar(fBase, "").ToString();
            return Vinculacion;
        }

        /// <summary>
        /// Returns the detail whose FechaIni is the latest one strictly before the given date in
        /// the same vinculacion, or "" when no earlier detail exists.
        /// </summary>
        public string BuscarVinculacionDetAnterior(decimal NumVinculacion, string FechaIni)
        {
            string fBase = " Select VinculacionDet From VinculacionDet_TPP Vd Where Vd.NumVinculacion =" + NumVinculacion.ToString() + " and "
                         + " Vd.FechaIni=(Select  max(Vd2.FechaIni) from VinculacionDet_TPP VD2 where Vd2.NumVinculacion=Vd.NumVinculacion and vd2.FechaIni<" + Motor.Sql.Fecha(FechaIni) + " )";
            string Vinculacion = Motor.LeerEscalar(fBase, "").ToString();
            return Vinculacion;
        }

        /// <summary>
        /// Returns the novedad code as Item1 and the situacion laboral code as Item2. A
        /// VinculacionDet of zero or less returns two empty strings without querying. Null results
        /// are turned into "" before building the tuple.
        /// </summary>
        public Tuple<string, string> BuscarNovedad(decimal NumVinculacion, decimal VinculacionDet)
        {
            if (VinculacionDet <= 0)
                return Tuple.Create("", "");

            string cmd1 = " Select codvinculacionnovedad From VinculacionDet_TPP Where NumVinculacion = " + NumVinculacion.ToString() + " and VinculacionDet = " + VinculacionDet.ToString();
            string cmd2 = " Select codsituacionlaboral From VinculacionDet_TPP Where NumVinculacion = " + NumVinculacion.ToString() + " and VinculacionDet = " + VinculacionDet.ToString();

            var valor1 = Motor.LeerEscalar(cmd1, "");
            var valor2 = Motor.LeerEscalar(cmd2, "");

            string CodVincN = valor1 == null ? "" : valor1.ToString();
            string CodSitL = valor2 == null ? "" : valor2.ToString();

            return Tuple.Create(CodVincN, CodSitL);
        }

        /// <summary>
        /// Matches on FechaIniLiq; the fallback 0 makes a missing detail return 0 instead of
        /// throwing in decimal.Parse.
        /// </summary>
        public decimal BuscarVinculacionDetxFecha(decimal NumVinculacion, DateTime FechaIniLiq)
        {
            string fBase = String.Empty;
            decimal VinculacionDet=0;

            fBase = " Select VinculacionDet From VinculacionDet_TPP Vd Where Vd.NumVinculacion =" + NumVinculacion.ToString() + " and vd.FechaIniLiq =" + Motor.Sql.Fecha(FechaIniLiq);
             VinculacionDet = decimal.Parse(Motor.LeerEscalar(fBase, 0).ToString());
            return VinculacionDet;
        }

        /// <summary>
        /// Despite the parameter name, this compares the value with FechaIni. It returns 0 when
        /// nothing matches.
        /// </summary>
        public decimal BuscarVinculacionDetxFechaIni(decimal NumVinculacion, DateTime FechaIniLiq)
        {
            string fBase = String.Empty;
            decimal VinculacionDet = 0;

            fBase = " Select VinculacionDet From VinculacionDet_TPP Vd Where Vd.NumVinculacion =" + NumVinculacion.ToString() + " and vd.FechaIni =" + Motor.Sql.Fecha(FechaIniLiq);
            VinculacionDet = decimal.Parse(Motor.LeerEscalar(fBase, 0).ToString());
            return VinculacionDet;
        }

        /// <summary>
        /// Returns the latest FechaIni among details with TipoReg 2. The value 2 is written into
        /// the SQL as "2". The fallback is the default DateTime, and the result passes through
        /// ToString and DateTime.Parse in the current culture.
        /// </summary>
        public DateTime BuscarVinculacionDetxFechaCruze(decimal NumVinculacion)
        {
            string fBase = String.Empty;
            DateTime fech = new DateTime();
            fBase = " Select MAX(FECHAINI) From VinculacionDet_TPP Vd  Where Vd.NumVinculacion = " + NumVinculacion.ToString() + " AND TIPOREG = " + new decimal(2).ToString();
            fech = DateTime.Parse(Motor.LeerEscalar(fBase, new DateTime()).ToString());
            return fech;
        }


        /// <summary>
        /// Like BuscarVinculacionDetxFechaIni, but only details with Origen 11 match. It returns 0
        /// otherwise.
        /// </summary>
        public decimal BuscarVinculacionDetxFechaOrigen(decimal NumVinculacion, DateTime FechaIniLiq)
        {
            string fBase = String.Empty;
            decimal VinculacionDet = 0;

            fBase = " Select VinculacionDet From VinculacionDet_TPP Vd Where Vd.NumVinculacion =" + NumVinculacion.ToString() + " and vd.FechaIni =" + Motor.Sql.Fecha(FechaIniLiq) + " and vd.origen = 11";
            VinculacionDet = decimal.Parse(Motor.LeerEscalar(fBase, 0).ToString());
            return VinculacionDet;
        }

        /// <summary>
        /// Deletion is allowed (true) unless the detail has Origen 6 and a higher-numbered Origen 6
        /// detail exists in the same vinculacion. For example, with Origen 6 details 3 and 5,
        /// detail 5 passes and detail 3 fails. Details of any other origin always pass.
        /// </summary>
        public bool ValidarBorrarHistorico(decimal NumVinculacion, decimal VinculacionDet)
        {
            string fBase = "  Select Count(*) from VinculacionDet_TPP Vd"
                            + " Where  Vd.NumVinculacion=" + NumVinculacion.ToString()
                            + " and Vd.VinculacionDet=" + VinculacionDet.ToString()
                            + " and Vd.Origen=6"
                            + " and Exists(Select * from VinculacionDet_TPp Vd2 "
                            + " Where Vd2.NumVinculacion=Vd.NumVinculacion "
                            + "and Vd2.VinculacionDet>Vd.VinculacionDet and Vd2.Origen=6)";
            decimal Numero = decimal.Parse(Motor.LeerEscalar(fBase, "0").ToString());
            if (Numero == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Details are located with Motor.Sql.Numero on both keys. The "0" fallback makes a missing
        /// detail return TipoReg 0.
        /// </summary>
        public decimal ObtenerTipoReg(decimal NumVinculacion, decimal VinculacionDet)
        {
            string fBase = " Select TipoReg From VinculacionDet_TPP where NumVinculacion=" + Motor.Sql.Numero(NumVinculacion) + " and VinculacionDet=" + Motor.Sql.Numero(VinculacionDet);
            decimal TipoReg = decimal.Parse(Motor.LeerEscalar(fBase, "0").ToString());
            return TipoReg;

        }

        /// <summary>
        /// Returns Origen as text, or "0" when the detail does not exist.
        /// </summary>
        public string ObtenerOrigen(decimal NumVinculacion, decimal VinculacionDet)
        {
            string fBase = " Select Origen From VinculacionDet_TPP where NumVinculacion=" + Motor.Sql.Numero(NumVinculacion) + " and VinculacionDet=" + Motor.Sql.Numero(VinculacionDet);
            string Origen = Motor.LeerEscalar(fBase, "0").ToString();
            return Origen;

        }
        /// <summary>
        /// BorrarHistorico parses this result as a decimal, where "0" means the detail has no
        /// origin to adjust.
        /// </summary>
        public string ObtenerDetOrigen(decimal NumVinculacion, decimal VinculacionDet)
        {
            string fBase = " Select DetOrigen From VinculacionDet_TPP where NumVinculacion=" + Motor.Sql.Numero(NumVinculacion) + " and VinculacionDet=" + Motor.Sql.Numero(VinculacionDet);
            string DetOrigen = Motor.LeerEscalar(fBase, "0").ToString();
            return DetOrigen;

        }
        /// <summary>
        /// The fallback is a single space, not an empty string, so a missing detail returns " ".
        /// BorrarHistorico treats that the same as any code other than "1".
        /// </summary>
        public string ObtenerCodVinculacionNovedad(decimal NumVinculacion, decimal VinculacionDet)
        {
            string fBase = " Select CodVinculacionNovedad From VinculacionDet_TPP where NumVinculacion=" + Motor.Sql.Numero(NumVinculacion) + " and VinculacionDet=" + Motor.Sql.Numero(VinculacionDet);
            string CodVinculacionNovedad = Motor.LeerEscalar(fBase, " ").ToString();
            return CodVinculacionNovedad;

        }

    } //Fin claseVinculacionDetBD.

} //Fin namespace EvbeLio.PP.BD.
