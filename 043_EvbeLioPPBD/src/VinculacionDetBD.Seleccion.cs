/*
 * Reads, updates, inserts and deletes rows of VinculacionDet_TPP, each keyed by NumVinculacion
 * plus VinculacionDet, and writes an audit trail for most of these changes. The command-based
 * methods fill parameters on command fields (dcUpd, dcSel, dcDel and others) through
 * Motor.ValorParam before running them, so parameters must be set before CargarDatos or
 * EjecutarNoQuery in every path. Update and delete first call the three-argument Seleccionar to
 * load the current row into dsVinculacionDetAuditoria, serialize it as the before-image, run the
 * command, and pass the images to Motor.Auditoria.Pista. The model-based methods open a
 * short-lived PPContexto per call instead. The remaining helpers build SQL text and read a single
 * value with Motor.LeerEscalar.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.Common;
using System.Globalization;
using System.Data.SqlClient;
using EVROLIN.HG.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.EO.Modelo;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.Comun;
using EvbeLio.GE.Modelo;
using EvbeLio.HG.Modelo;
using EnumMotivoEscalamiento = FendaNo.Modelo.PE.EnumMotivoEscalamiento;
using EnumTipoOrigenEscalamiento = FendaNo.Modelo.PE.EnumTipoOrigenEscalamiento;

namespace EvbeLio.PP.BD
{
    public partial class VinculacionDetBD : BaseBD
    {

        /// <summary>
        /// Actualizar y auditar de DB
        /// </summary>
        public void Actualizar(decimal CodEmpleado, decimal VinculacionDet, decimal NumVinculacion, object FechaIniLiq, object FechaFinLiq, object FechaLiqRetroActivo, object FechaIni, object FechaFin, decimal CodEsquema, string CodCargoEmpresa, decimal CodNivelContratacion, decimal CodFrecuencia, decimal CodDedicacionLaboral, string CodCentroCosto, decimal Basico, decimal CodTurno, decimal CodSituacionLaboral, object CodEncargo, object BasicoEncargo, decimal CodGrupoRiesgo, object CodSucursal, string CodDependencia, string ManejaPuntos, decimal CodVinculacionNovedad, decimal CodArea, decimal CodCiudadUbicacionLaboral, decimal TipoReg, object RefNumVinculacion, decimal RealVinculacionDet, object RefVinculacionDet, object CodAreaEducativa, object CodAreaEducativaTecnica, object CodNivelEducacion, object CodNivelDicta, decimal CodVinculacionTipo, object Obs, object CodActoAdministrativo, object FechaActoAdministrativo, object NumeroActoAdministrativo, DateTime FechaCreacion, string Usuario, decimal HorasTrab, string Grado, object GradoEncargo, object OtraAreaEducativaTecnica, object CodDependenciaEncargo, object CodCentroCostoEncargo, string codOcurrencia= "", string codOcurrenciaRef = "", decimal? CodPosicion = null)
        {
            //Seguridad
            Motor.Seguridad.Permiso("VinculacionDet", "U");
            // The table-level "U" permission and the per-employee permission are both checked
            // before any parameter is set, so a refused call leaves dcUpd untouched.
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);


            //Dar valor a los parametros
            Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
            // Object-typed arguments are handed to ValorParam unchanged, unlike the typed decimals
            // and strings, so whatever value the caller supplies for those columns is what reaches
            // the command.
            Motor.ValorParam(dcUpd, "VinculacionDet", VinculacionDet);
            Motor.ValorParam(dcUpd, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcUpd, "FechaIniLiq", FechaIniLiq);
            Motor.ValorParam(dcUpd, "FechaFinLiq", FechaFinLiq);
            Motor.ValorParam(dcUpd, "FechaLiqRetroActivo", FechaLiqRetroActivo);
            Motor.ValorParam(dcUpd, "FechaIni", FechaIni);
            Motor.ValorParam(dcUpd, "FechaFin", FechaFin);
            Motor.ValorParam(dcUpd, "CodEsquema", CodEsquema);
            Motor.ValorParam(dcUpd, "CodCargoEmpresa", CodCargoEmpresa);
            Motor.ValorParam(dcUpd, "CodNivelContratacion", CodNivelContratacion);
            Motor.ValorParam(dcUpd, "CodFrecuencia", CodFrecuencia);
            Motor.ValorParam(dcUpd, "CodDedicacionLaboral", CodDedicacionLaboral);
            Motor.ValorParam(dcUpd, "CodCentroCosto", CodCentroCosto);
            Motor.ValorParam(dcUpd, "Basico", Basico);
            Motor.ValorParam(dcUpd, "CodTurno", CodTurno);
            Motor.ValorParam(dcUpd, "CodSituacionLaboral", CodSituacionLaboral);
            Motor.ValorParam(dcUpd, "CodEncargo", CodEncargo);
            Motor.ValorParam(dcUpd, "BasicoEncargo", BasicoEncargo);
            Motor.ValorParam(dcUpd, "CodGrupoRiesgo", CodGrupoRiesgo);
            Motor.ValorParam(dcUpd, "CodSucursal", CodSucursal);
            Motor.ValorParam(dcUpd, "CodDependencia", CodDependencia);
            Motor.ValorParam(dcUpd, "ManejaPuntos", ManejaPuntos);
            Motor.ValorParam(dcUpd, "CodVinculacionNovedad", CodVinculacionNovedad);
            Motor.ValorParam(dcUpd, "CodArea", CodArea);
            Motor.ValorParam(dcUpd, "CodCiudadUbicacionLaboral", CodCiudadUbicacionLaboral);
            Motor.ValorParam(dcUpd, "TipoReg", TipoReg);
            Motor.ValorParam(dcUpd, "RefNumVinculacion", RefNumVinculacion);
            Motor.ValorParam(dcUpd, "RealVinculacionDet", RealVinculacionDet);
            Motor.ValorParam(dcUpd, "RefVinculacionDet", RefVinculacionDet);
            Motor.ValorParam(dcUpd, "CodAreaEducativa", CodAreaEducativa);
            Motor.ValorParam(dcUpd, "CodAreaEducativaTecnica", CodAreaEducativaTecnica);
            Motor.ValorParam(dcUpd, "CodNivelEducacion", CodNivelEducacion);
            Motor.ValorParam(dcUpd, "CodNivelDicta", CodNivelDicta);
            Motor.ValorParam(dcUpd, "CodVinculacionTipo", CodVinculacionTipo);
            Motor.ValorParam(dcUpd, "Obs", Obs);
            Motor.ValorParam(dcUpd, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcUpd, "FechaActoAdministrativo", FechaActoAdministrativo);
            Motor.ValorParam(dcUpd, "NumeroActoAdministrativo", NumeroActoAdministrativo);
            Motor.ValorParam(dcUpd, "FechaCreacion", FechaCreacion);
            Motor.ValorParam(dcUpd, "Usuario", Usuario);
            Motor.ValorParam(dcUpd, "HorasTrab", HorasTrab);
            Motor.ValorParam(dcUpd, "Grado", Grado);
            Motor.ValorParam(dcUpd, "GradoEncargo", GradoEncargo);
            Motor.ValorParam(dcUpd, "OtraAreaEducativaTecnica", OtraAreaEducativaTecnica);
            Motor.ValorParam(dcUpd, "CodDependenciaEncargo", CodDependenciaEncargo);
            Motor.ValorParam(dcUpd, "CodCentroCostoEncargo", CodCentroCostoEncargo);

            // Any text that Validar.EsNumero rejects, including the default "", is stored as
            // DBNull; a numeric string such as "12" is converted and stored as 12.
            if (!Validar.EsNumero(codOcurrencia))
                Motor.ValorParam(dcUpd, "CodOcurrencia", DBNull.Value);
            else
                Motor.ValorParam(dcUpd, "CodOcurrencia", Convert.ToDecimal(codOcurrencia));

            // Same rule as CodOcurrencia: an empty or non-numeric reference becomes DBNull,
            // otherwise its decimal value.
            if (!Validar.EsNumero(codOcurrenciaRef))
                Motor.ValorParam(dcUpd, "CodOcurrenciaRef", DBNull.Value);
            else
                Motor.ValorParam(dcUpd, "CodOcurrenciaRef", Convert.ToDecimal(codOcurrenciaRef));

            // Both null and 0 are stored as DBNull, so CodPosicion = 0 clears the column while 57
            // stores 57.
            if (CodPosicion == null || CodPosicion == 0 || !CodPosicion.HasValue)
                Motor.ValorParam(dcUpd, "CodPosicion", DBNull.Value);
            else
                Motor.ValorParam(dcUpd, "CodPosicion", CodPosicion);

            //Auditoria de consulta
            Seleccionar(NumVinculacion, VinculacionDet, false);

            //Auditoria
            string cDataLog = Motor.Auditoria.SerializarJson(dsVinculacionDetAuditoria.Tables["VinculacionDet_TPP"]);

            //Monitoreo Laboral
            MarcarMonitoreoUpd(cDataLog);

            // The update runs only after the before-image has been serialized into cDataLog and
            // passed to MarcarMonitoreoUpd; running it earlier would make cDataLog hold the new
            // values instead.
            Motor.EjecutarNoQuery(dcUpd);



            //cambio estado posicion
            if (CodPosicion != null && CodPosicion != 0 && CodPosicion !=  null)
            {
                // The position status is refreshed only when a nonzero position was supplied,
                // after the row update; the helper shares this Motor and is disposed at the end of
                // the block.
                using (var clsClasesGeneralesBD = new ClasesGeneralesBD(Motor))
                {
                    clsClasesGeneralesBD.ActualizarEstadoPosicion((decimal)CodPosicion);
                }


            }
            //Fin cambio estado posicion
            //Auditoria
            Seleccionar(NumVinculacion, VinculacionDet, false);
            // Reloading after the update gives the after-image. Under SqlClient with an active
            // transaction, the three-argument Seleccionar loads nothing, so cDataLog and
            // cDataLogNueva then both serialize whatever the table already held.
            string cDataLogNueva = Motor.Auditoria.SerializarJson(dsVinculacionDetAuditoria.Tables["VinculacionDet_TPP"]);

            //Crear escalamiento automático al cambiar información del empleado si hay inconsistencias
            using (EscalamientoBD cEscalamiento = new EscalamientoBD(Motor))
            {

                // The escalation receives the two keys as strings, the before-image and the update
                // command itself, after the update has already executed.
                cEscalamiento.CrearEscalamientoAutomatico(EnumAreaEscalamiento.Reclutamiento, EnumAreaEscalamiento.Compensacion,
                    EnumMotivoEscalamiento.ActualizacionInformacionEmpleado, EnumTipoOrigenEscalamiento.Vinculacion,
                    new string[] { NumVinculacion.ToString(), VinculacionDet.ToString() }, cDataLog, dcUpd);
            }

            // The trail is keyed by employee and records the after-image first and the
            // before-image second.
            Motor.Auditoria.Pista(CodEmpleado, "PP", "VinculacionDet", "U", cDataLogNueva, cDataLog);
        }

        /// <summary>
        /// Permite esclavizar un conjunto de datos y auditarlo en la DB
        /// </summary>
        public void Seleccionar(decimal NumVinculacion, decimal VinculacionDet)
        {
            //Seguridad
            if (!this.bEsHumanoEL)
            {
                // The select permission is checked only when bEsHumanoEL is false; otherwise the
                // load goes ahead without it.
                Motor.Seguridad.Permiso("VinculacionDet", "S");
            }


            //Dar valor a los parametros
            Motor.ValorParam(dcSel, "NumVinculacion", NumVinculacion);
            // This overload loads into dsVinculacionDet, not the audit dataset, and writes an "S"
            // trail keyed by NumVinculacion with the serialized rows.
            Motor.ValorParam(dcSel, "VinculacionDet", VinculacionDet);

            //Cargar datos
            Motor.CargarDatos(dsVinculacionDet, daDatos, "VinculacionDet_TPP");

            //Auditoria
            string cDataLog = Motor.Auditoria.SerializarJson(dsVinculacionDet.Tables["VinculacionDet_TPP"]);
            Motor.Auditoria.Pista(NumVinculacion, "PP", "VinculacionDet", "S", cDataLog);

        }

        /// <summary>
        /// Permite auditar un conjunto de datos pero sin registrar en la DB
        /// </summary>
        public void Seleccionar(decimal NumVinculacion, decimal VinculacionDet, bool auditoriaConsulta)
        {


            // The load runs unless the provider is SqlClient and a transaction is active. In that
            // case nothing is read, and dsVinculacionDetAuditoria keeps its earlier contents. This
            // overload neither checks permissions nor writes a trail.
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient || (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient && !Motor.TransaccionActiva))
            {
                //Dar valor a los parametros
                Motor.ValorParam(dcSel, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(dcSel, "VinculacionDet", VinculacionDet);

                //Cargar datos
                Motor.CargarDatos(dsVinculacionDetAuditoria, daDatos, "VinculacionDet_TPP");
            }


        }


        /// <summary>
        /// Permite esclavizar un conjunto de datos
        /// </summary>
        public VinculacionDet_MPP SeleccionarModelo(decimal NumVinculacion, decimal VinculacionDet)
        {
            // Each call opens and disposes its own PPContexto; the result is null when no row
            // matches.
            VinculacionDet_MPP cVinculacionDet_MPP = null;
            using (var clsPPContexto = new PPContexto(Motor))
            {
                // Both key parts must match; FirstOrDefault returns the first matching row or
                // null.
                cVinculacionDet_MPP = clsPPContexto.VinculacionDet_MPP.FirstOrDefault(x => x.NUMVINCULACION == NumVinculacion && x.VINCULACIONDET == VinculacionDet);
            }

            return cVinculacionDet_MPP;

        }

        /// <summary>
        /// Permite esclavizar un conjunto de datos
        /// </summary>
        public List<VinculacionDet_MPP> SeleccionarModeloPorCodEmpleado(decimal CodEmpleado)
        {
            // ToList yields an empty list, not null, when the employee has no rows.
            List<VinculacionDet_MPP> cVinculacionDet_MPP = null;
            using (var clsPPContexto = new PPContexto(Motor))
            {
                cVinculacionDet_MPP = clsPPContexto.VinculacionDet_MPP.Where(x => x.CODEMPLEADO == CodEmpleado).ToList();

            }

            return cVinculacionDet_MPP;

        }

        /// <summary>
        /// Returns the detail row with the latest FECHAINI for the given vinculación, ignoring rows
        /// whose FECHAINI is null. All matching rows are sorted and materialized before the first
        /// is taken, and the result is null when none qualify.
        /// </summary>
        public VinculacionDet_MPP SeleccionarUltimaVincDetExistente(decimal numVinculacion)
        {
            List<VinculacionDet_MPP> lVinculacionDet_MPP = null;

            using (var clsPPContexto = new PPContexto(Motor))
            {
                lVinculacionDet_MPP = clsPPContexto.VinculacionDet_MPP.Where(x => x.NUMVINCULACION == numVinculacion && x.FECHAINI != null).OrderByDescending(x => x.FECHAINI).ToList();

            }

            return lVinculacionDet_MPP.FirstOrDefault();


        }

        /// <summary>
        /// Permite insertar un conjunto de datos
        /// </summary>
        public void InsertarModelo(VinculacionDet_MPP ModeloVinculacion)
        {
            // The insert runs inside an explicit ReadCommitted transaction on the context's own
            // connection, separate from any transaction Motor may hold.
            using (var Context = new PPContexto(Motor))
            {
                using (var dbcontext = Context.Database.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
                {
                    try
                    {
                        Context.VinculacionDet_MPP.Add(ModeloVinculacion);
                        Context.SaveChanges();
                        dbcontext.Commit();
                    }
                    catch (Exception ex)
                    {
                        dbcontext.Rollback();
                        // On failure the transaction is rolled back and a new ApplicationException
                        // is thrown that carries only the original message, not the original
                        // exception type or inner exception.
                        throw new ApplicationException(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Buscar vinculación por con base en su origen
        /// </summary>
        public string BuscarVinculacionDetxOrigen(decimal Cedula, string Origen, string DetOrigen, string DetOrigen2)
        {
            string sConsulta = "";

            string sVinculacionDettPP = "";
            string cWhere = "";
            // Cedula is concatenated via ToString, and Origen goes through ConvertirNumero, so a
            // non-numeric Origen throws before any query runs.
            sConsulta = " Select VinculacionDet from VinculacionDet_TPP where CodEmpleado=" + Cedula.ToString() + " and Origen=" + Motor.Sql.Numero(ConvertirNumero(Origen));

            //Para que en VinculacionDet_TPP busque la última escala del historial del empleado.
            if (DetOrigen != "")
                cWhere = " and DetOrigen=" + Motor.Sql.Numero(ConvertirNumero(DetOrigen));

            //Se adiciona el campo DetOrigen2 a la busqueda
            if (DetOrigen2 != "")
                cWhere = cWhere + " and DetOrigen2=" + Motor.Sql.Numero(ConvertirNumero(DetOrigen2));

            sConsulta = sConsulta + cWhere;
            // LeerEscalar receives "" as its default value, and the scalar is returned as text.
            sVinculacionDettPP = Motor.LeerEscalar(sConsulta, "").ToString();
            return sVinculacionDettPP;
        }

        /// <summary>
        /// Parses with the invariant culture, so "." is always the decimal separator and "," the
        /// group separator whatever the server culture: "1,234.5" gives 1234.5. Non-numeric text
        /// throws FormatException.
        /// </summary>
        private static decimal ConvertirNumero(string valor)
        {
            return decimal.Parse(valor, NumberStyles.Number, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Permite borrar y auditar un conjunto de datos
        /// </summary>
        public void Borrar(decimal NumVinculacion, decimal VinculacionDet)
        {
            //Seguridad
            Motor.Seguridad.Permiso("VinculacionDet", "D");

            //Dar valor a los parametros
            Motor.ValorParam(dcDel, "NumVinculacion", NumVinculacion);
            // The before-image is loaded and serialized after the parameters are set but before
            // the delete runs, because the row no longer exists afterwards.
            Motor.ValorParam(dcDel, "VinculacionDet", VinculacionDet);

            //Auditar
            Seleccionar(NumVinculacion, VinculacionDet, false);
            string cDataLog = Motor.Auditoria.SerializarJson(dsVinculacionDetAuditoria.Tables["VinculacionDet_TPP"]);

            //Eliminar
            Motor.EjecutarNoQuery(dcDel);

            // The trail has an empty after-image and the deleted row as the before-image, and it
            // is keyed by NumVinculacion rather than by employee.
            Motor.Auditoria.Pista(NumVinculacion, "PP", "VinculacionDet", "D", "", cDataLog);
        }

        /// <summary>
        /// Permite actualizar y auditar un conjunto de datos
        /// </summary>
        public void ActualizarTipoVinculacion(decimal NumVinculacion, decimal VinculacionDet, decimal TipoVinculacion, decimal CodEmpleado)
        {
            //Seguridad
            Motor.Seguridad.Permiso("VinculacionDet", "U");
            // Both permission checks run before the context is opened.
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);


            using (var clsPPContexto = new PPContexto(Motor))
            {
                // The row must exist for this employee and both keys; otherwise FirstOrDefault
                // yields null and the assignment below throws a NullReferenceException.
                VinculacionDet_MPP clsVinculacionDet = clsPPContexto.VinculacionDet_MPP.Where(x => x.CODEMPLEADO == CodEmpleado && x.NUMVINCULACION == NumVinculacion && x.VINCULACIONDET == VinculacionDet).FirstOrDefault();
                clsVinculacionDet.CODVINCULACIONTIPO = TipoVinculacion;
                // The audit text that follows serializes dsVinculacionDetAuditoria, which this
                // method never reloads, so it holds whatever an earlier call left there.
                clsPPContexto.SaveChanges();

            }

            //Auditoria
            string cDataLog = Motor.Auditoria.SerializarJson(dsVinculacionDetAuditoria.VinculacionDet_TPP);
            //Pista
            Motor.Auditoria.Pista(NumVinculacion, "PP", "VinculacionDet", "U", "", cDataLog);
        }

        /// <summary>
        /// Permite actualizar y auditar un conjunto de datos
        /// </summary>
        public void ActualizarAumentoMesada(decimal CodEmpleado, string Obs, decimal NumVinculacion, string AccionTipo)
        {
            //Seguridad
            Motor.Seguridad.Permiso("AumentoMesada_tpp", "U");
            // The permission is checked against AumentoMesada_tpp, not VinculacionDet, together
            // with the per-employee check.
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);


            //Dar valor a los parametros
            Motor.ValorParam(dcUpMesad, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcUpMesad, "Observacion", Obs);
            Motor.ValorParam(dcUpMesad, "NumVinculacion", NumVinculacion);
            // The audit table AumentoMesada_tpp is serialized before the command executes and is
            // not loaded by this method.
            Motor.ValorParam(dcUpMesad, "ACCIONTIPO", AccionTipo);

            //Auditoria
            string cDataLog = Motor.Auditoria.SerializarJson(dsVinculacionDetAuditoria.Tables["AumentoMesada_tpp"]);

            //Ejecutar
            Motor.EjecutarNoQuery(dcUpMesad);

            // The trail is keyed by employee with an empty after-image and the serialized table as
            // the before-image.
            Motor.Auditoria.Pista(CodEmpleado, "PP", "AumentoMesada_tpp", "U", "", cDataLog);
        }

        /// <summary>
        /// Obtiene el estado de amenaza del servidor
        /// </summary>
        public decimal BuscarEstadodeAmenaza(decimal CodEmpleado)
        {
            // Counts the employee's InfoAdicional_TPP rows of type 'AMENZ', with 0 as the
            // LeerEscalar default; two such rows give 2.
            string sConsulta = "Select COUNT(codempleado) as Conteo From InfoAdicional_TPP where CodInfoAdicionalTipo='AMENZ' AND codempleado=" +
                              CodEmpleado.ToString();
            // The scalar is converted through its string form, so it must be text that
            // decimal.Parse accepts.
            decimal Conteo = decimal.Parse(Motor.LeerEscalar(sConsulta, 0).ToString());
            return Conteo;
        }

        /// <summary>
        /// Obtiene la observacion del aumento de mesada.
        /// </summary>
        public string ObtenerObsAumento(decimal CodSituacionLaboral)
        {
            // Looks up the SITUACIONLABORAL text for the given code, passing string.Empty as
            // LeerEscalar's default.
            string sNombre = "SELECT SITUACIONLABORAL FROM SITUACIONLABORAL_TPP WHERE CODSITUACIONLABORAL = " + CodSituacionLaboral.ToString();
            string sObservacion = Motor.LeerEscalar(sNombre, string.Empty).ToString();

            return sObservacion;
        }


        /// <summary>
        /// Buscar el basico anterior de la vinculacion del pensionado.
        /// </summary>
        public string SeleccionarBasicoAnterior(decimal NumVinculacion, decimal VinculacionDetActual)
        {
            string sConsulta = string.Empty;
            // The filter selects the row whose VINCULACIONDET equals VinculacionDetActual exactly,
            // so BASICO comes from that detail row and is returned as text.
            sConsulta = "SELECT BASICO FROM VINCULACIONDET_TPP"
                    + " WHERE  NUMVINCULACION  = " + Motor.Sql.Numero(NumVinculacion)
                    + " AND VINCULACIONDET = " + Motor.Sql.Numero(VinculacionDetActual);

            string sBasicoAnterior = Motor.LeerEscalar(sConsulta, string.Empty).ToString();
            return sBasicoAnterior;
        }

        /// <summary>
        /// Loads into dsVinculacionDetAuditoria the rows that dcSelVinculacionDetLiqDef returns for
        /// the vinculación and retirement date, then writes an "S" trail without a record key.
        /// Motor and the dataset fields of this instance do the work.
        /// </summary>
        public void SeleccionarEntiempoVinculacionDetxLiqDefinitiva(decimal NumVinculacion, DateTime RetiroFecha)
        {
            using (var cVinculacionDetBD = new VinculacionDetBD(Motor))
            {

                Motor.ValorParam(dcSelVinculacionDetLiqDef, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(dcSelVinculacionDetLiqDef, "RetiroFecha", RetiroFecha);
                Motor.CargarDatos(dsVinculacionDetAuditoria, daDatosDetLiqDef, "VinculacionDet_TPP");

                string cDataLog = Motor.Auditoria.SerializarJson(dsVinculacionDetAuditoria.Tables["VinculacionDet_TPP"]);
                Motor.Auditoria.Pista("PP", "VinculacionDet", "S", cDataLog);
            }


        }

        /// <summary>
        /// Same pattern as the previous method, using dcSelCerrarVinD and daDatosCerrarVinD
        /// filtered by NumVinculacion alone; the loaded rows replace or add to the audit dataset
        /// for later callers.
        /// </summary>
        public void SeleccionarRegistroVinculacionDetxLiqDefinitiva(decimal NumVinculacion)
        {
            using (var cVinculacionDetBD = new VinculacionDetBD(Motor))
            {
                Motor.ValorParam(dcSelCerrarVinD, "NumVinculacion", NumVinculacion);
                Motor.CargarDatos(dsVinculacionDetAuditoria, daDatosCerrarVinD, "VinculacionDet_TPP");

                string cDataLog = Motor.Auditoria.SerializarJson(dsVinculacionDetAuditoria.Tables["VinculacionDet_TPP"]);
                Motor.Auditoria.Pista("PP", "VinculacionDet", "S", cDataLog);
            }


        }

        /// <summary>
        /// Obtiene la fecha de amenaza.
        /// </summary>
        public DateTime ObtenerFechaAmenaza(decimal CodEmpleado)
        {

            // Reads FechaIni of the employee's 'AMENZ' row; the scalar must come back as a
            // DateTime for the cast below to succeed.
            string sFechaAmenaza = "SELECT FechaIni FROM InfoAdicional_TPP WHERE CodInfoAdicionalTipo='AMENZ' AND codempleado=" 
                + CodEmpleado.ToString();
            DateTime dFechaAmenaza = (DateTime)Motor.LeerEscalar(sFechaAmenaza, " ");

            return dFechaAmenaza;
        }

        public DateTime ObtenerFechaIniNov(decimal CodEmpleado, decimal NumVinculacion)
        {
            string FechaIniNov = "SELECT FechaIniNov FROM Pensionado_tpp WHERE CodEmpleado=" + CodEmpleado.ToString() + " AND Numvinculacion="
                + NumVinculacion.ToString();
            // With default(DateTime) as the fallback, the cast yields DateTime.MinValue whenever
            // LeerEscalar returns its default.
            DateTime dFechaIniNov = (DateTime)Motor.LeerEscalar(FechaIniNov,default(DateTime));

            return dFechaIniNov;
        }



        /// <summary>
        /// Permite actualizar y auditar un conjunto de datos
        /// </summary>
        public void ActualizarFecha(decimal CodEmpleado, object Fecha)
        {
            // The audit text is built before the permission check and calls Fecha.ToString(), so
            // Fecha must not be null.
            string cDatosAud = " CodEmpleado=" + CodEmpleado.ToString()
                                           + " Fecha=" + Fecha.ToString();
            //Seguridad
            Motor.Seguridad.Permiso("InfoAdicional", "U");

            //Dar valor a los parametros
            Motor.ValorParam(dcUpdFecha, "CodEmpleado", CodEmpleado);
            // The method's Fecha argument is bound to the command's FechaFin parameter.
            Motor.ValorParam(dcUpdFecha, "FechaFin", Fecha);


            //Ejecutar
            Motor.EjecutarNoQuery(dcUpdFecha);

            // The trail stores the hand-built key/value text instead of a serialized dataset,
            // keyed by employee under the InfoAdicional table name.
            Motor.Auditoria.Pista(CodEmpleado, "PP", "InfoAdicional", "U", cDatosAud);
        }




    }
}
