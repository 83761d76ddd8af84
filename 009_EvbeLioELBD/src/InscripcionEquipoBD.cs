/*
 * Handles the database work for team sign-ups: participant rows in ParticipanteG_TBS, team rows in
 * EquipoG_TBS, and lookups against activities, employees, funds and team definitions. The
 * constructor opens one shared connection and prepares the participant and team insert, update,
 * delete and select statements with named placeholders. Insertar, InsertarEquipo, Actualizar,
 * Seleccionar and Borrar fill those placeholders through Motor.ValorParam, run the statement and
 * write an audit entry through Motor.Auditoria.Pista. The other lookups build their SQL on each
 * call and read a single scalar. The loader methods fill DataSets that the properties near the end
 * expose, so a property has data only after its loader has run, and the two employee loaders share
 * dsDatosEmpleado.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.EL.BD
{
    /// <summary>
    /// Every command, parameter, query, data load and audit call goes through Motor, which the
    /// constructor hands to BaseBD. Command objects are fields reused across calls, so a method
    /// that rewrites a command's CommandText changes what the next call on that command runs.
    /// </summary>
    public class InscripcionEquipoBD: BaseBD
    {
        /// <summary>
        /// Holds the row loaded by Seleccionar in its ParticipanteG_TBS table, which the DataSource
        /// property exposes.
        /// </summary>
        private InscripcionEquipoDs dsParticipante = new InscripcionEquipoDs();

        /// <summary>
        /// Participant insert whose text and placeholders are written once in the constructor;
        /// Insertar binds its values again on every call.
        /// </summary>
        private IDbCommand dcIns;
        private IDbCommand dcInsEquipo;
        /// <summary>
        /// Participant update prepared in the constructor and bound by Actualizar.
        /// </summary>
        private IDbCommand dcUpd;
        /// <summary>
        /// Participant delete by activity and document, run by Borrar.
        /// </summary>
        private IDbCommand dcDel;
        /// <summary>
        /// Participant select behind daDatos, run by Seleccionar.
        /// </summary>
        private IDbCommand dcSel;
        /// <summary>
        /// Its CommandText is replaced on each CargarParticipantes call, and daParticipante runs
        /// whatever text it holds at that moment.
        /// </summary>
        private IDbCommand dcSelParticipante;
        /// <summary>
        /// Not created in the constructor: SeleccionarActividad makes a new command on each call
        /// and disposes it before returning.
        /// </summary>
        private IDbCommand dcSelActividad;
        /// <summary>
        /// Its text is set by ObtenerDefinirEquipo on each call and run through daDefinirEquipo.
        /// </summary>
        private IDbCommand dcSelDefinirEquipo;

        /// <summary>
        /// Its text and parameters are set on each VigenciaActividad call.
        /// </summary>
        private IDbCommand dcSelValActividad;
        /// <summary>
        /// Shared by ObtenerInfoBasicaEmpleado and all three branches of
        /// ObtenerInfoBasicaParticipanteNum. Each call overwrites the text before daDatosEmpleado
        /// runs it.
        /// </summary>
        private IDbCommand dcSelDatosEmpleado;

        
        /// <summary>
        /// ValidarCategoriaEmpleado runs this command twice in one call with two different texts:
        /// first the employee lookup, then the team category.
        /// </summary>
        private IDbCommand dcSelValCategoria;

        /// <summary>
        /// Its text is set by ObtenerInformacionEquipo and run through daDatosEquipo.
        /// </summary>
        private IDbCommand dcSelDatosEquipo;

        /// <summary>
        /// BorrarParticipante and BorrarEquipo both write their own DELETE into this one command
        /// before running it.
        /// </summary>
        private IDbCommand dcDelParticipante;
        private IDbCommand dcDelEquipo;

        /// <summary>
        /// Single connection created in the constructor. Every command of this class is created on
        /// it, and Dispose releases it.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Adapter over dcSel that fills dsParticipante in Seleccionar.
        /// </summary>
        private IDbDataAdapter daDatos;
        /// <summary>
        /// Adapter over dcSelDatosEmpleado; it runs whichever query the last employee loader wrote.
        /// </summary>
        private IDbDataAdapter daDatosEmpleado;
        private IDbDataAdapter daDatosEquipo;
        private IDbDataAdapter daDefinirEquipo;       
        private IDbDataAdapter daParticipante;
        private IDbCommand dcSelFiltro;
        private IDbDataAdapter daFiltro;

        /// <summary>
        /// Bit flag that ControlInscribe tests against Estado_TBS.Opciones. An Opciones of 3
        /// (binary 11) gives 3 &amp; 1 = 1 and allows sign-up, while 2 (binary 10) gives 0 and
        /// refuses it.
        /// </summary>
        private const int INSCRIBE = 1;

        /// <summary>
        /// Creates every shared command and adapter on one connection and writes the fixed
        /// participant and team statements. The remaining select texts are written later by the
        /// methods that run them.
        /// </summary>
        public InscripcionEquipoBD(Motor Motor)
           : base(Motor)
        {
            // Created here so CargarParticipantes can fill it and the two participant list
            // properties can read it.
            dsFiltro = new InscripcionEquipoFltDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcInsEquipo = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcSelParticipante = Motor.CrearCommand(cnBD);

            dcSelValActividad = Motor.CrearCommand(cnBD);
            dcSelValCategoria = Motor.CrearCommand(cnBD);
            dcSelDatosEmpleado = Motor.CrearCommand(cnBD);
            dcSelDatosEquipo = Motor.CrearCommand(cnBD);

            dcSelDefinirEquipo = Motor.CrearCommand(cnBD);

            dcDelParticipante = Motor.CrearCommand(cnBD);
            dcDelEquipo = Motor.CrearCommand(cnBD);
            // Each adapter is bound to one select command, so rewriting that command's CommandText
            // later changes what the adapter loads.
            daParticipante = Motor.CrearDataAdapter(dcSelParticipante);
            daDatosEmpleado = Motor.CrearDataAdapter(dcSelDatosEmpleado);
            daDatosEquipo = Motor.CrearDataAdapter(dcSelDatosEquipo);

            daDefinirEquipo = Motor.CrearDataAdapter(dcSelDefinirEquipo);           
            daDatos = Motor.CrearDataAdapter(dcSel);


            // The placeholder names given to CrearParam here must match the names Insertar binds
            // with ValorParam. FechaInscripcion alone is declared as DbType.Date.
            dcIns.CommandText = "Insert into ParticipanteG_TBS(CodActividad,NumDocParticipante,CodEquipo,TipoDoc,Participante,"
            +"CodEmpleado,Relacion,FechaInscripcion,Puesto,CodProgramaTipo,Rol,CodEps,CodArl,ContactoEmergencia,"
            +"TelefonoEmergencia,Contratista,Estado,Origen, Genero,CodPlanBienestar) values("
			+ Motor.CrearParam(dcIns, "CodActividad") + ","
			+ Motor.CrearParam(dcIns, "NumDocParticipante") + ","
			+ Motor.CrearParam(dcIns, "CodEquipo") + ","
			+ Motor.CrearParam(dcIns, "TipoDoc") + ","
			+ Motor.CrearParam(dcIns, "Participante") + ","
			+ Motor.CrearParam(dcIns, "CodEmpleado") + ","
			+ Motor.CrearParam(dcIns, "Relacion") + ","
			+ Motor.CrearParam(dcIns, "FechaInscripcion", DbType.Date, 0) + ","
			+ Motor.CrearParam(dcIns, "Puesto") + ","
			+ Motor.CrearParam(dcIns, "CodProgramaTipo") + ","
			+ Motor.CrearParam(dcIns, "Rol") + ","
            + Motor.CrearParam(dcIns, "CodEps") + ","
            + Motor.CrearParam(dcIns, "CodArl") + ","
			+ Motor.CrearParam(dcIns, "ContactoEmergencia") + ","
			+ Motor.CrearParam(dcIns, "TelefonoEmergencia")  + ","
			+ Motor.CrearParam(dcIns, "Contratista") + ","
			+ Motor.CrearParam(dcIns, "Estado")	 + ","
			+ Motor.CrearParam(dcIns, "Origen") + ","
			+ Motor.CrearParam(dcIns, "Genero") + ","
			+ Motor.CrearParam(dcIns, "CodPlanBienestar") + ")"
			;
			
			
            // Unlike in dcIns, FechaInscripcion is created here with the two-argument CrearParam,
            // without a DbType.
            dcInsEquipo.CommandText = "Insert into EquipoG_TBS(CodActividad,CodEquipo,Equipo,Estado,FechaInscripcion,CodProgramaTipo,CodResponsable) values("
			+ Motor.CrearParam(dcInsEquipo, "CodActividad") + ","
			+ Motor.CrearParam(dcInsEquipo, "CodEquipo") + ","
			+ Motor.CrearParam(dcInsEquipo, "Equipo") + ","
			+ Motor.CrearParam(dcInsEquipo, "Estado") + ","
			+ Motor.CrearParam(dcInsEquipo, "FechaInscripcion") + ","
			+ Motor.CrearParam(dcInsEquipo, "CodProgramaTipo") + ","
			+ Motor.CrearParam(dcInsEquipo, "CodResponsable") + ")"
			;
			
            // CodActividad is set from the new value while the WHERE clause matches the current
            // one through CodTipoActividadModificar, so one call can move a row. With
            // CodTipoActividadModificar 10 and CodActividad 12, the participant's row under
            // activity 10 ends up under activity 12. CodPlanBienestar is only matched, never set,
            // and Origen is not touched.
            dcUpd.CommandText = "Update ParticipanteG_TBS set CodEquipo=" + Motor.CrearParam(dcUpd, "CodEquipo") + ","
			+ "TipoDoc=" + Motor.CrearParam(dcUpd, "TipoDoc") + ","
			+ "Participante=" + Motor.CrearParam(dcUpd, "Participante") + ","
			+ "CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado") + ","
			+ "Relacion=" + Motor.CrearParam(dcUpd, "Relacion") + ","
			+ "FechaInscripcion=" + Motor.CrearParam(dcUpd, "FechaInscripcion", DbType.Date, 0) + ","
			+ "Puesto=" + Motor.CrearParam(dcUpd, "Puesto") + ","
			+ "CodProgramaTipo=" + Motor.CrearParam(dcUpd, "CodProgramaTipo") + ","
			+ "CodActividad=" + Motor.CrearParam(dcUpd, "CodActividad") + ","
			+ "Rol=" + Motor.CrearParam(dcUpd, "Rol") + ","
			+ "CodEps=" + Motor.CrearParam(dcUpd, "CodEps") + ","
            + "CodArl=" + Motor.CrearParam(dcUpd, "CodArl") + ","
			+ "ContactoEmergencia=" + Motor.CrearParam(dcUpd, "ContactoEmergencia") + ","
			+ "TelefonoEmergencia=" + Motor.CrearParam(dcUpd, "TelefonoEmergencia")  + ","
			+ "Contratista=" + Motor.CrearParam(dcUpd, "Contratista") + ","
			+ "Estado=" + Motor.CrearParam(dcUpd, "Estado")	 + ","
            + "Genero=" + Motor.CrearParam(dcUpd, "Genero") + ""
            + " where CodActividad=" 
			+ Motor.CrearParam(dcUpd, "CodTipoActividadModificar") 
			+ " And NumDocParticipante=" 
			+ Motor.CrearParam(dcUpd, "NumDocParticipante") 
			+ " And CodPlanBienestar=" 
			+ Motor.CrearParam(dcUpd, "CodPlanBienestar")
			;
			
            // Removes every row for the activity and document whatever its Estado, while dcSel
            // skips rows in state 'CA'.
            dcDel.CommandText = "Delete from ParticipanteG_TBS " + 
				" where CodActividad=" + Motor.CrearParam(dcDel, "CodActividad") + 
				" And NumDocParticipante=" + Motor.CrearParam(dcDel, "NumDocParticipante");

            // Rows whose ESTADO is 'CA' are left out, so a participant whose only row has that
            // state loads no row.
            dcSel.CommandText = "Select CodActividad,NumDocParticipante,CodEquipo,"
            +"TipoDoc,Participante,CodEmpleado,Relacion,FechaInscripcion,Puesto,"
            +"CodProgramaTipo,Rol,CodEps,CodArl,ContactoEmergencia,TelefonoEmergencia,"
            +"Contratista,Estado, Genero,CodPlanBienestar from ParticipanteG_TBS "
			+" where ESTADO NOT IN('CA') " 			
			+ " And CodActividad=" + Motor.CrearParam(dcSel, "CodActividad")
			+ " And NumDocParticipante=" + Motor.CrearParam(dcSel, "NumDocParticipante");
			
        }

        /// <summary>
        /// With disposing true it releases the connection, dsParticipante and the four prepared
        /// participant commands. In both cases it drops those references before handing on to
        /// BaseBD.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsParticipante.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsParticipante = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Binds every argument to dcIns by name, runs the insert and only then writes the audit
        /// entry, so an insert that throws leaves no audit record.
        /// </summary>
        public void Insertar(
			decimal CodActividad, string NumDocParticipante, Object CodEquipo, 
			decimal TipoDoc, string Participante, decimal CodEmpleado, 
			string Relacion, DateTime FechaInscripcion, Object Puesto, Object CodProgramaTipo, 
			string Rol, string CodEps, Object CodArl, string ContactoEmergencia, string TelefonoEmergencia, 
			Object Contratista, string Estado, string Origen, Object Genero, Object CodPlanBienestar)
        {
            // ToString is called on each reference argument, so a null string or Object throws
            // NullReferenceException before any parameter is bound. DBNull.Value can be passed for
            // the Object columns, since its ToString gives an empty string.
            string Pista = " CodActividad=" + CodActividad.ToString() +
                           " NumDocParticipante=" + NumDocParticipante.ToString() +
                           " CodEquipo=" + CodEquipo.ToString() +


                           " TipoDoc=" + TipoDoc.ToString() +
                           " Participante=" + Participante.ToString() +
                           " CodEmpleado=" + CodEmpleado.ToString() +
                           " Relacion=" + Relacion.ToString() +
                           " FechaInscripcion=" + FechaInscripcion.ToString() +
                           " Puesto=" + Puesto.ToString() +
                           " CodProgramaTipo=" + CodProgramaTipo.ToString() +
                           " Rol=" + Rol.ToString() +
                           " CodEps=" + CodEps.ToString() +
                           " CodArl=" + CodArl.ToString() +
                           " ContactoEmergencia=" + ContactoEmergencia.ToString() +
                           " TelefonoEmergencia=" + TelefonoEmergencia.ToString() +
                           " Contratista=" + Contratista.ToString() +
                           " Estado=" + Estado.ToString() +
                           " Origen=" + Origen.ToString() + 
                           " Genero=" + Genero.ToString() +
                           " CodPlanBienestar=" + CodPlanBienestar.ToString() 
                           ;

			Motor.ValorParam(dcIns, "CodActividad", CodActividad);
			Motor.ValorParam(dcIns, "NumDocParticipante", NumDocParticipante);
            Motor.ValorParam(dcIns, "CodEquipo", CodEquipo);
            
			Motor.ValorParam(dcIns, "TipoDoc", TipoDoc);
			Motor.ValorParam(dcIns, "Participante", Participante);
			Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcIns, "Relacion", Relacion);
			Motor.ValorParam(dcIns, "FechaInscripcion", FechaInscripcion);
            Motor.ValorParam(dcIns, "Puesto", Puesto);
            Motor.ValorParam(dcIns, "CodProgramaTipo", CodProgramaTipo);
			Motor.ValorParam(dcIns, "Rol", Rol);
			Motor.ValorParam(dcIns, "CodEps", CodEps);
            Motor.ValorParam(dcIns, "CodArl", CodArl);
			Motor.ValorParam(dcIns, "ContactoEmergencia", ContactoEmergencia);
			Motor.ValorParam(dcIns, "TelefonoEmergencia", TelefonoEmergencia);
			Motor.ValorParam(dcIns, "Contratista", Contratista);
			Motor.ValorParam(dcIns, "Estado", Estado);
			Motor.ValorParam(dcIns, "Origen", Origen);
            Motor.ValorParam(dcIns, "Genero", Genero);
            Motor.ValorParam(dcIns, "CodPlanBienestar", CodPlanBienestar);
			Motor.EjecutarNoQuery(dcIns);
            // Audit entry with module "BS", entity "Participante" and action "I", carrying the
            // text built above.
            Motor.Auditoria.Pista("BS", "Participante", "I", Pista);
        }


        /// <summary>
        /// Writes one team row with the code the caller supplies; no code is generated here. The
        /// audit entry is recorded under "Participante", the same entity as participant inserts.
        /// </summary>
        public void InsertarEquipo(
			decimal CodActividad, 
			Object CodEquipo, 
			string Equipo, 
			string Estado, 
			DateTime FechaInscripcion, 
			decimal CodProgramaTipo, 
			decimal CodResponsable
			)
        {
            // As in Insertar, a null CodEquipo, Equipo or Estado throws here before the insert
            // runs.
            string Pista = " CodActividad=" + CodActividad.ToString() +
                           " CodEquipo=" + CodEquipo.ToString() +
                           " Equipo=" + Equipo.ToString() +
                           " Estado=" + Estado.ToString() +
                           " FechaInscripcion=" + FechaInscripcion.ToString() +
                           " CodProgramaTipo=" + CodProgramaTipo.ToString() +
						   " CodResponsable=" + CodResponsable.ToString()
                           ;

			Motor.ValorParam(dcInsEquipo, "CodActividad", CodActividad);
			Motor.ValorParam(dcInsEquipo, "CodEquipo", CodEquipo);
			Motor.ValorParam(dcInsEquipo, "Equipo", Equipo);
			Motor.ValorParam(dcInsEquipo, "Estado", Estado);
			Motor.ValorParam(dcInsEquipo, "FechaInscripcion", FechaInscripcion);
            Motor.ValorParam(dcInsEquipo, "CodProgramaTipo", CodProgramaTipo);
            Motor.ValorParam(dcInsEquipo, "CodResponsable", CodResponsable);

			Motor.EjecutarNoQuery(dcInsEquipo);
            Motor.Auditoria.Pista("BS", "Participante", "I", Pista);
        }
        /// <summary>
        /// Rebinds every dcUpd placeholder, runs the update, then audits with action "U". The audit
        /// text leaves out CodProgramaTipo and CodTipoActividadModificar, although both are bound.
        /// </summary>
        public void Actualizar(
			decimal CodActividad, string NumDocParticipante, Object CodEquipo, 
			decimal TipoDoc, string Participante, decimal CodEmpleado, 
			string Relacion, DateTime FechaInscripcion, Object Puesto, Object CodProgramaTipo, 
			Object CodTipoActividadModificar, string Rol, string CodEps, Object CodArl, 
			string ContactoEmergencia, string TelefonoEmergencia,
			Object Contratista, string Estado, Object Genero, Object CodPlanBienestar)
        {
            string Pista = " CodActividad=" + CodActividad.ToString() +
                           " NumDocParticipante=" + NumDocParticipante.ToString() +
                           " CodEquipo=" + CodEquipo.ToString() +

                           " TipoDoc=" + TipoDoc.ToString() +
                           " Participante=" + Participante.ToString() +
                           " CodEmpleado=" + CodEmpleado.ToString() +
                           " Relacion=" + Relacion.ToString() +
                           " FechaInscripcion=" + FechaInscripcion.ToString() +
                           " Puesto=" + Puesto.ToString() +
                           " Rol=" + Rol.ToString() +
                           " CodEps=" + CodEps.ToString() +
                           " CodArl=" + CodArl.ToString() +
                           " ContactoEmergencia=" + ContactoEmergencia.ToString() +
                           " TelefonoEmergencia=" + TelefonoEmergencia.ToString() +
                           " Contratista=" + Contratista.ToString() +
                           " Estado=" + Estado.ToString() +
                           " Genero=" + Genero.ToString() +
                           " CodPlanBienestar=" + CodPlanBienestar.ToString();

			// This value becomes the row's new CodActividad; the row to change is found through
			// CodTipoActividadModificar below.
			Motor.ValorParam(dcUpd, "CodActividad", CodActividad);
			Motor.ValorParam(dcUpd, "NumDocParticipante", NumDocParticipante);
            Motor.ValorParam(dcUpd, "CodEquipo", CodEquipo);
            
			Motor.ValorParam(dcUpd, "TipoDoc", TipoDoc);
			Motor.ValorParam(dcUpd, "Participante", Participante);
			Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcUpd, "Relacion", Relacion);
			Motor.ValorParam(dcUpd, "FechaInscripcion", FechaInscripcion);
            Motor.ValorParam(dcUpd, "Puesto", Puesto);
            Motor.ValorParam(dcUpd, "CodProgramaTipo", CodProgramaTipo);
            // Must hold the activity code the row has now. A code that matches no row leaves the
            // update with nothing to change.
            Motor.ValorParam(dcUpd, "CodTipoActividadModificar", CodTipoActividadModificar);
			Motor.ValorParam(dcUpd, "Rol", Rol);
			Motor.ValorParam(dcUpd, "CodEps",CodEps);
            Motor.ValorParam(dcUpd, "CodArl", CodArl);
			Motor.ValorParam(dcUpd, "ContactoEmergencia", ContactoEmergencia);
			Motor.ValorParam(dcUpd, "TelefonoEmergencia", TelefonoEmergencia);
			Motor.ValorParam(dcUpd, "Contratista",Contratista);
			Motor.ValorParam(dcUpd, "Estado", Estado);
			Motor.ValorParam(dcUpd, "Genero", Genero);
			// Used only in the WHERE clause, so it selects the row and does not change its plan.
			Motor.ValorParam(dcUpd, "CodPlanBienestar", CodPlanBienestar);
			Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("BS", "Participante", "U", Pista);
        }

        /// <summary>
        /// Checks the "S" permission on "Participante", loads the matching participant row into
        /// dsParticipante and audits the read. The result is read through DataSource.
        /// </summary>
        public void Seleccionar(decimal CodActividad, string NumDocParticipante)
        {
            string Pista = " CodActividad=" + CodActividad.ToString() +
                           " NumDocParticipante=" + NumDocParticipante.ToString();
            Motor.Seguridad.Permiso("Participante", "S");
			Motor.ValorParam(dcSel, "CodActividad", CodActividad);
			Motor.ValorParam(dcSel, "NumDocParticipante", NumDocParticipante);
			Motor.CargarDatos(dsParticipante, daDatos, "ParticipanteG_TBS");
            Motor.Auditoria.Pista("BS", "Participante", "S", Pista);
        }

        /// <summary>
        /// Deletes through the prepared dcDel. BorrarParticipante runs the same delete with a
        /// command text it writes on each call.
        /// </summary>
        public void Borrar(decimal CodActividad, string NumDocParticipante)
        {
            string Pista = " CodActividad=" + CodActividad.ToString() +
                           " NumDocParticipante=" + NumDocParticipante.ToString();
			Motor.ValorParam(dcDel, "CodActividad", CodActividad);
			Motor.ValorParam(dcDel, "NumDocParticipante", NumDocParticipante);
			Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("BS", "Participante", "D", Pista);
        }

        private IDbDataAdapter daActividad;
        private InscripcionActividadDs dsInscripcionActividad;
        /// <summary>
        /// Lists activities whose state has Opciones exactly equal to 1, joined to their program
        /// type and description view, and optionally narrowed by program type and by extra SQL. The
        /// result goes to DataSourceInscripcionActividad.
        /// </summary>
        public void SeleccionarActividad(decimal CodProgramaTipo, string Condicion)
        {
            string Pista = " CodProgramaTipo=" + CodProgramaTipo.ToString();
            dcSelActividad = Motor.CrearCommand(cnBD);
            dsInscripcionActividad = new InscripcionActividadDs();
            daActividad = Motor.CrearDataAdapter(dcSelActividad);
            // Matching E.Opciones=1 exactly differs from ControlInscribe, which only tests the
            // lowest bit, so a state with Opciones 3 passes ControlInscribe but is left out of
            // this list.
            dcSelActividad.CommandText = "Select A.CodActividad, AC.Actividad ActividadDescripcion  " +
                                         "from ACTIVIDADG_TBS A, ActividadTipoG_TBS TA, Estado_TBS E, Actividad_VIBS AC where " +
                                         "A.CodProgramaTipo =TA.CodProgramaTipo " +
                                         " and A.CodActividad=AC.CodActividad " +
                                         " and A.CodEstado=E.CodEstado and E.Opciones=1 ";
            // The check compares text. A decimal 0 prints as "0" and adds no filter, but 0.00m
            // prints as "0.00" and adds a filter on program type 0.
            if (CodProgramaTipo.ToString() != "0")
                dcSelActividad.CommandText = dcSelActividad.CommandText +
                " and  A.CodProgramaTipo=" + Motor.Sql.Numero(CodProgramaTipo) + "";
            // Condicion is appended after " and " exactly as given and must be a valid SQL
            // condition. An empty string adds nothing, and a null one throws
            // NullReferenceException on ToString.
            if (Condicion.ToString() != "")
                dcSelActividad.CommandText = dcSelActividad.CommandText +
                    " and " + Condicion;
            Motor.CargarDatos(dsInscripcionActividad, daActividad, "InscripcionActividad");
            Motor.Auditoria.Pista("BS", "Actividad", "S", Pista);
            // The command and the dataset are disposed after loading, but the field keeps the
            // dataset reference that DataSourceInscripcionActividad reads.
            dcSelActividad.Dispose();
            dsInscripcionActividad.Dispose();
        }


        /// <summary>
        /// Reads the Opciones of the activity's state and returns true when its INSCRIBE bit is
        /// set. The scalar goes through ToString and int.Parse, so text that is not a whole number
        /// throws FormatException.
        /// </summary>
        public bool ControlInscribe(Decimal CodActividad)
        {
            string strSQLIns = "select ES.Opciones from ACTIVIDADG_TBS A, Estado_TBS ES where "+
				"A.CodEstado=ES.CodEstado and CodActividad=" + CodActividad.ToString();
            int Opciones = int.Parse(Motor.LeerEscalar(strSQLIns, 0).ToString());

            if ((Opciones & INSCRIBE) == INSCRIBE) return true;

            return false;
        }

        /// <summary>
        /// Returns the team code held on the participant row for this activity and employee, read
        /// as a scalar and converted with Convert.ToDecimal.
        /// </summary>
        public decimal ObtenerCodigoEquipo(decimal CodActividad, decimal CodEmpleado)
        {
            decimal salida;

            string strSQLEquipo = "SELECT CODEQUIPO " +
                                  " FROM ParticipanteG_TBS " +
                                  " WHERE CODACTIVIDAD=" + CodActividad +
                                  " AND CODEMPLEADO =" + CodEmpleado;
            salida = Convert.ToDecimal(Motor.LeerEscalar(strSQLEquipo, 0));
            return salida;
        }

        /// <summary>
        /// Returns the team-definition category for the activity. ValidarCategoriaEmpleado and
        /// ValidarCategoriaGenero compare against the same column.
        /// </summary>
        public string ObtenerCategoria(decimal CodActividad)
        {

            string strSQLCategoria = "SELECT CATEGORIA " +
                                     "FROM  DEFINIREQUIPOG_TBS " +
                                     "WHERE CodActividad="+CodActividad;
            string salida = (string)Motor.LeerEscalar(strSQLCategoria, "");
            return salida;
        }

        /// <summary>
        /// Returns "1" when the activity's PoblacionObjeto text contains the fragment
        /// "Poblacion":"value" for the given value. Otherwise it returns the string form of
        /// whatever LeerEscalar gives back.
        /// </summary>
        public string VerificarPoblacionObjeto(decimal CodActividad, string ValorVerificar)
        {

            // Single quotes in the value are doubled to stay inside the SQL literal, so O'Neil is
            // searched as O''Neil. A null value searches for "Poblacion":"".
            string strSQLCategoria = "SELECT '1' " +
                                     "FROM ACTIVIDADG_TBS " +
                                     "WHERE CodActividad=" + CodActividad +
                                     " AND PoblacionObjeto LIKE '%\"Poblacion\":\"" + (ValorVerificar ?? "").Replace("'", "''") + "\"%'";
            string salida = Convert.ToString(Motor.LeerEscalar(strSQLCategoria, ""));
            return salida;
        }


        /// <summary>
        /// Returns the activity's CodProgramaTipo through Convert.ToDecimal.
        /// </summary>
        public decimal ObtenerActividadTipo(decimal CodActividad)
        {
            decimal salida;
            string strSQLCategoria = "SELECT CodProgramaTipo FROM "
                                     + " ACTIVIDADG_TBS "
                                     + " WHERE CodActividad=" + CodActividad;
            salida = Convert.ToDecimal(Motor.LeerEscalar(strSQLCategoria, 0));
            return salida;
        }

        /// <summary>
        /// Returns the activity's CodPlanBienestar through Convert.ToDecimal.
        /// </summary>
        public decimal ObtenerPlanBienestarActividad(decimal CodActividad)
        {
            decimal salida;
            string strSQLCategoria = "SELECT CodPlanBienestar FROM "
                                     + " ACTIVIDADG_TBS "
                                     + " WHERE CodActividad=" + CodActividad;
            salida = Convert.ToDecimal(Motor.LeerEscalar(strSQLCategoria, 0));
            return salida;
        }




        /// <summary>
        /// Replaced with a new DataSet on each ObtenerDefinirEquipo call. It is null until then, so
        /// DatosDefinirEquipo throws NullReferenceException if read first.
        /// </summary>
        private DataSet dsDefinirEquipo;

        //Datos de ObtenerDefinirEquipo
        public void ObtenerDefinirEquipo(decimal CodActividad)
        {
            // Loads the minimum and maximum team size for the activity into table
            // DatosDefinirEquipoEquipo, which DatosDefinirEquipo reads.
            dsDefinirEquipo = new DataSet();
            string SQLSelDatosEquipoBD = "SELECT MINPARTICIPANTES, MAXPARTICIPANTES " +
                                         "FROM  DEFINIREQUIPOG_TBS " +
                                         " WHERE CodActividad =" + CodActividad;
            dcSelDefinirEquipo.CommandText = SQLSelDatosEquipoBD;
            Motor.CargarDatos(dsDefinirEquipo, daDefinirEquipo, "DatosDefinirEquipoEquipo");
        }

        /// <summary>
        /// Counts the team's participant rows whose ESTADO is not 'CA'. The (int) cast unboxes the
        /// scalar, so it works only when the result comes back as a boxed Int32; any other numeric
        /// type throws InvalidCastException.
        /// </summary>
        public int CantidadParticipantesEquipo(decimal codEquipo)
        {
            string strSQLEquipo = "SELECT COUNT(*) FROM "
                                  + " ParticipanteG_TBS "
                                  + " WHERE ESTADO NOT IN('CA') AND CodEquipo =" + codEquipo;
            int salida = (int)Motor.LeerEscalar(strSQLEquipo);
            return salida;

        }


        /// <summary>
        /// Replaced on each ObtenerInformacionEquipo call and null until the first one, which
        /// DatosEquipo depends on.
        /// </summary>
        private DataSet dsDatosEquipo;

        //Datos de ObtenerInformacionEquipo
        public void ObtenerInformacionEquipo(decimal CodActividad, decimal CodEmpleado)
        {
            // Loads the code and name of every team in the activity whose responsible is this
            // employee into table DatosEquipo.
            dsDatosEquipo = new DataSet();
            string SQLSelDatosEquipoBD = "SELECT CODEQUIPO, EQUIPO " +
                                         "FROM EquipoG_TBS P " +
                                         " WHERE CODACTIVIDAD =" + CodActividad +
                                         " AND CODRESPONSABLE=" + CodEmpleado;
            dcSelDatosEquipo.CommandText = SQLSelDatosEquipoBD;
            Motor.CargarDatos(dsDatosEquipo, daDatosEquipo, "DatosEquipo");
        }

        /// <summary>
        /// Shared by ObtenerInfoBasicaEmpleado, which fills table DatosEmpleado, and
        /// ObtenerInfoBasicaParticipanteNum, which fills DatosParticipanteNum. Each call replaces
        /// the whole DataSet, so only the table of the last loader is present.
        /// </summary>
        private DataSet dsDatosEmpleado;

        //Datos de DatosBasicosEmpleado
        public void ObtenerInfoBasicaEmpleado(decimal codEmpleado)
        {
            // Loads document type, document number, name, EPS fund, ARL fund and emergency contact
            // for one employee into table DatosEmpleado, which Datos reads.
            dsDatosEmpleado = new DataSet();
            // The EPS subquery takes the fund of type 1 with no disaffiliation date, and the ARL
            // subquery takes the fund whose type is named 'Riesgos Profesionales'. Each scalar
            // subquery must return at most one row, or the database rejects the query. The LEFT
            // JOIN to familiar_vipp yields one row per family member: an employee with two gives
            // two rows, and one with none gives a row with null contact columns.
            string SQLSelDatosEmpleado = " SELECT E.CODTIPODOCUMENTO, E.NUMDOCUMENTO, E.EMPLEADO PARTICIPANTE, " +
                                        " (SELECT T.CODTERCERO " +//EPS
                                          " FROM FONDOXEMPLEADO_VUPP FX " +
                                          "  INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = FX.CODEMPLEADO" +
                                         "  INNER JOIN FONDOTIPO_TPP FT ON FT.CODFONDOTIPO = FX.CODFONDOTIPO" +
                                         "  INNER JOIN TERCEROS_TCL T ON T.CODTERCERO = FX.CODFONDO" +
                                         "  WHERE FX.CODEMPLEADO = " + Motor.CrearParam(dcSelDatosEmpleado, "codEmpleado", codEmpleado) +
                                         "  AND FX.CODFONDOTIPO = 1 " +
                                         "  AND FX.FECHADESAFILIACION is NULL) EPS, " +
                                        "  (SELECT t1.CODTERCERO " +//ARL 
                                         "  FROM FONDOXEMPLEADO_TPP t " +
                                         "  INNER JOIN TERCEROS_TCL t1 ON(t.CODFONDO = t1.CODTERCERO) " +
                                         "  INNER JOIN FONDOTIPO_TPP t2 ON(t.CODFONDOTIPO = t2.CODFONDOTIPO) " +
                                         "  WHERE t2.FONDOTIPO = 'Riesgos Profesionales'" +
                                         "  AND t.CODEMPLEADO =" + codEmpleado + ") " +
                                         " ARL, " +

                                         " F.nombrecompleto CONTACTOEMERGENCIA, " +
                                         " F.telefono TELEFONOEMERGENCIA " +

                                        " FROM EMPLEADO_VIPP E " +
                                        " LEFT JOIN familiar_vipp F ON f.codempleado = E.CODEMPLEADO  " +
                                        " WHERE E.CODEMPLEADO = " + codEmpleado;

            dcSelDatosEmpleado.CommandText = SQLSelDatosEmpleado;
            Motor.CargarDatos(dsDatosEmpleado, daDatosEmpleado, "DatosEmpleado");
        }

        //Datos de ObtenerInformacionEmpleado
        public void ObtenerInfoBasicaParticipanteNum(string numDocumento, string relacion)
        {
            // Chooses the query by relacion. "6" reads only the EPS of the family member with that
            // document, "1" and "2" read the employee's data by document, and "4" does the same
            // limited to CODESTADOEMPLEADO 1. Any other value loads nothing and leaves
            // dsDatosEmpleado as it was; a null relacion throws NullReferenceException.
            if (relacion.Equals("6"))
            {
                dsDatosEmpleado = new DataSet();
                // Only column EPS is returned in this branch, so after a relacion "6" load
                // DatosNumDocumento has no PARTICIPANTE or ARL column.
                string SQLSelDatosEmpleado = " SELECT CODTERCERO EPS " +
                                             " FROM FAMILIAR_VUPP " +
                                             " WHERE NUMDOCUMENTO = " + Motor.CrearParam(dcSelDatosEmpleado, "NumDocumento", numDocumento);
                dcSelDatosEmpleado.CommandText = SQLSelDatosEmpleado;
                Motor.CargarDatos(dsDatosEmpleado, daDatosEmpleado, "DatosParticipanteNum");
            }
            else if (relacion.Equals("1") || relacion.Equals("2"))
            {
                dsDatosEmpleado = new DataSet();
                // The document is bound three times, under numDocumento, numDocumento1 and
                // numDocumento2, one name for each placeholder in the text.
                string SQLSelDatosEmpleado = " SELECT E.EMPLEADO PARTICIPANTE,E.NUMDOCUMENTO, " +
                                            " (SELECT T.CODTERCERO " +//EPS
                                             " FROM FONDOXEMPLEADO_VUPP FX " +
                                              "  INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = FX.CODEMPLEADO" +
                                             "  INNER JOIN FONDOTIPO_TPP FT ON FT.CODFONDOTIPO = FX.CODFONDOTIPO" +
                                             "  INNER JOIN TERCEROS_TCL T ON T.CODTERCERO = FX.CODFONDO" +
                                             "  WHERE E.NUMDOCUMENTO = " + Motor.CrearParam(dcSelDatosEmpleado, "numDocumento", numDocumento) +
                                             " AND FX.CODFONDOTIPO = 1 " +
                                             " AND FX.FECHADESAFILIACION is NULL) EPS, " +
                                            " (SELECT t1.CODTERCERO " +//ARL 
                                             "  FROM FONDOXEMPLEADO_TPP t " +
                                             "  INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = t.CODEMPLEADO" +
                                             "  INNER JOIN TERCEROS_TCL t1 ON (t.CODFONDO = t1.CODTERCERO) " +
                                               " INNER JOIN FONDOTIPO_TPP t2 ON (t.CODFONDOTIPO = t2.CODFONDOTIPO) " +
                                              "  WHERE t2.FONDOTIPO = 'Riesgos Profesionales'" +
                                              " AND E.NUMDOCUMENTO =" + Motor.CrearParam(dcSelDatosEmpleado, "numDocumento1", numDocumento) + ") " +
                                               " ARL, " +

                                              " F.nombrecompleto CONTACTOEMERGENCIA, " +
                                              " F.telefono TELEFONOEMERGENCIA " +

                                             " FROM EMPLEADO_VIPP E " +
                                             " LEFT JOIN familiar_vipp F ON f.codempleado = E.CODEMPLEADO  " +
                                             " WHERE E.NUMDOCUMENTO = " + Motor.CrearParam(dcSelDatosEmpleado, "numDocumento2", numDocumento);

                dcSelDatosEmpleado.CommandText = SQLSelDatosEmpleado;
                Motor.CargarDatos(dsDatosEmpleado, daDatosEmpleado, "DatosParticipanteNum");
            }
            else if (relacion.Equals("4"))
            {
                dsDatosEmpleado = new DataSet();
                // Same query as the "1"/"2" branch, with an added condition that
                // E.CODESTADOEMPLEADO equals 1, passed as a parameter.
                string SQLSelDatosEmpleado = " SELECT E.EMPLEADO PARTICIPANTE,E.NUMDOCUMENTO, " +
                                            " (SELECT T.CODTERCERO " + //EPS
                                             " FROM FONDOXEMPLEADO_VUPP FX " +
                                              "  INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = FX.CODEMPLEADO" +
                                             "  INNER JOIN FONDOTIPO_TPP FT ON FT.CODFONDOTIPO = FX.CODFONDOTIPO" +
                                             "  INNER JOIN TERCEROS_TCL T ON T.CODTERCERO = FX.CODFONDO" +
                                             "  WHERE E.NUMDOCUMENTO = " + Motor.CrearParam(dcSelDatosEmpleado, "numDocumento", numDocumento) +
                                             " AND FX.CODFONDOTIPO = 1 " +
                                             " AND FX.FECHADESAFILIACION is NULL) EPS, " +
                                            " (SELECT t1.CODTERCERO " + //ARL 
                                             "  FROM FONDOXEMPLEADO_TPP t " +
                                             "  INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = t.CODEMPLEADO" +
                                             "  INNER JOIN TERCEROS_TCL t1 ON (t.CODFONDO = t1.CODTERCERO) " +
                                               " INNER JOIN FONDOTIPO_TPP t2 ON (t.CODFONDOTIPO = t2.CODFONDOTIPO) " +
                                              "  WHERE t2.FONDOTIPO = 'Riesgos Profesionales'" +
                                              " AND E.NUMDOCUMENTO =" + Motor.CrearParam(dcSelDatosEmpleado, "numDocumento1", numDocumento) + ") " +
                                               " ARL, " +

                                              " F.nombrecompleto CONTACTOEMERGENCIA," +
                                              " F.telefono TELEFONOEMERGENCIA " +

                                             " FROM EMPLEADO_VIPP E " +
                                             " LEFT JOIN familiar_vipp F ON f.codempleado = E.CODEMPLEADO  " +
                                             " WHERE E.NUMDOCUMENTO = " + Motor.CrearParam(dcSelDatosEmpleado, "numDocumento2", numDocumento)+
                                              " AND E.CODESTADOEMPLEADO = " + Motor.CrearParam(dcSelDatosEmpleado, "CodEstadoEmpleado", 1);

                dcSelDatosEmpleado.CommandText = SQLSelDatosEmpleado;
                Motor.CargarDatos(dsDatosEmpleado, daDatosEmpleado, "DatosParticipanteNum");
            }
        }

        /// <summary>
        /// Only loads the employee's basic data through ObtenerInfoBasicaEmpleado; the caller reads
        /// it from Datos.
        /// </summary>
        public void InsertarParticipanteIndividual(decimal codEmpleado)
        {
            ObtenerInfoBasicaEmpleado(codEmpleado);
        }


        /// <summary>
        /// Writes a fresh DELETE into dcDelParticipante, runs it and audits with action "D"; the
        /// rows removed are the same as with Borrar.
        /// </summary>
        public void BorrarParticipante(decimal codActividad, string numDocParticipante)
        {
            dcDelParticipante.CommandText = "DELETE FROM ParticipanteG_TBS " +
                " WHERE codActividad = " + Motor.CrearParam(dcDelParticipante, "codActividad", codActividad) +
                " AND numDocParticipante = " + Motor.CrearParam(dcDelParticipante, "numDocParticipante", numDocParticipante);
            Motor.EjecutarNoQuery(dcDelParticipante);

            string Pista = string.Format(" codActividad={0} numDocParticipante={1}",
            codActividad.ToString(), numDocParticipante.ToString());
            Motor.Auditoria.Pista("BS", "Participante", "D", Pista);
        }

        /// <summary>
        /// Deletes the team row only; participant rows carrying this CodEquipo are not removed
        /// here. It reuses dcDelParticipante and replaces the text BorrarParticipante left there.
        /// </summary>
        public void BorrarEquipo(decimal codEquipo)
        {
            dcDelParticipante.CommandText = "DELETE FROM EquipoG_TBS " +
                " WHERE codEquipo = " + Motor.CrearParam(dcDelParticipante, "codEquipo", codEquipo);
            Motor.EjecutarNoQuery(dcDelParticipante);

            string Pista = string.Format(" codEquipo={0}", codEquipo.ToString());
            Motor.Auditoria.Pista("BS", "Participante", "D", Pista);
        }


        /// <summary>
        /// An int argument picks this overload over the decimal one, since C# prefers the
        /// conversion to long; a decimal argument goes to the other overload. The (DateTime) cast
        /// unboxes, so the scalar must come back as a DateTime.
        /// </summary>
        public DateTime ObtenerFechaFinActividad(long CodActividad)
        {

            string strSQLAct = @"SELECT ACT.FECHAFIN 
                        FROM ACTIVIDADG_TBS ACT 
                        WHERE CODACTIVIDAD =" + CodActividad;
            DateTime salida = (DateTime)Motor.LeerEscalar(strSQLAct, DateTime.MinValue);
            return salida;
        }

        /// <summary>
        /// Reads a date column of the activity that the caller names. Campo is placed into the SQL
        /// as a column name, so it must contain only letters, digits and underscores. "FechaFin"
        /// runs the query, while null, "" or "FechaFin, X" return DateTime.MinValue without
        /// querying.
        /// </summary>
        public DateTime ObtenerFechaInscripcionActividadActividad(decimal CodActividad, string Campo)
        {
            if (!Regex.IsMatch(Campo ?? "", "^[A-Za-z0-9_]+$"))
                return DateTime.MinValue;

            string strSQLAct = @"SELECT ACT." + Campo + @"
                        FROM ACTIVIDADG_TBS ACT 
                        WHERE CODACTIVIDAD =" + CodActividad;
            DateTime salida = (DateTime)Motor.LeerEscalar(strSQLAct, DateTime.MinValue);
            return salida;
        }


        // Valida si la actividad esta en estado ´Abierta´ para ser modificada
        public bool ControlEstadoAct(string CodActividad)
        {
            string strSQLAct;
            long registrosFinalizados;
            // Reads configuration entry 6165, passing "F" as the second argument, and keeps the
            // text for the check below.
            string varControlEstadoAct = Motor.LeerConfiguracion(6165, "F");

            // Counts whether the activity row is in state 'F'.
            strSQLAct = @"SELECT COUNT(1) 
                        FROM ACTIVIDADG_TBS ACT
                        WHERE ACT.CODACTIVIDAD = " + Motor.Sql.Numero(CodActividad) + @"AND 
                        ACT.CODESTADO IN ('F')";
            registrosFinalizados = long.Parse(Motor.LeerEscalar(strSQLAct, 0).ToString());
            // An activity not in state 'F' can always be modified. One in state 'F' can be
            // modified only when the configuration value is exactly "S", so "s" or "F" give false.
            if (registrosFinalizados > 0)
            {
                if (varControlEstadoAct.Equals("S"))
                    return true;
                else

                    return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Loads the active participants of one team into dsFiltro's ParticipanteG_TBS table, with
        /// the document-type name, a readable role, EPS and ARL names, emergency contact and a list
        /// of submitted documents.
        /// </summary>
        public void CargarParticipantes(decimal codEquipo)
        {
            // Rol 'J', 'C' and 'D' map to their labels, and any other code gives NULL because the
            // CASE has no ELSE. STUFF over FOR XML PATH('') joins the participant's document names
            // for this team as ", A, B" and removes the first two characters, giving "A, B"; with
            // no documents the column is NULL. The INNER JOIN on TIPODOCUMENTO_TPP drops
            // participants whose TIPODOC has no match there.
            dcSelParticipante.CommandText = "SELECT P.CodActividad, P.CodEquipo, P.NumDocParticipante, " +
                "TD.TIPODOCUMENTO, P.Participante, " +
                "CASE WHEN Rol = 'J' THEN 'Jugador' " +
                "WHEN P.Rol = 'C' THEN 'Capitán' " +
                "WHEN P.Rol = 'D' THEN 'Delegado/Entrenador' " +
                "END Rol, " +
                "(SELECT TERCERO FROM TERCEROS_TCL WHERE CODTERCERO = P.CODEPS) EPS, " +
                "(SELECT t1.TERCERO FROM FONDOXEMPLEADO_TPP t " +
                 "INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = t.CODEMPLEADO" +
                 "  INNER JOIN TERCEROS_TCL t1 ON (t.CODFONDO = t1.CODTERCERO) " +
                 "  INNER JOIN FONDOTIPO_TPP t2 ON (t.CODFONDOTIPO = t2.CODFONDOTIPO) " +
                 "  WHERE t2.FONDOTIPO = 'Riesgos Profesionales'" +
                 "  AND E.NUMDOCUMENTO = P.NumDocParticipante) ARL, " +

                " P.ContactoEmergencia, P.TelefonoEmergencia, STUFF( " +
                "(SELECT ', ' + NOMBRE FROM DATODIGITALXPARTICIPANTEG_TBS " +
                "  WHERE NumDocParticipante = P.NumDocParticipante" +
                "  AND CODEQUIPO =" + Motor.CrearParam(dcSelParticipante, "codEquipo", codEquipo) +  " FOR XML PATH('')), 1,2, '') "+  "Documentos " 
                + "FROM ParticipanteG_TBS P " +
                "INNER JOIN TIPODOCUMENTO_TPP TD ON TD.CODTIPODOCUMENTO = P.TIPODOC " +
                "WHERE P.ESTADO NOT IN('CA') AND CodEquipo = " + Motor.CrearParam(dcSelParticipante, "CodEquipo1", codEquipo);
            // DataSourceEmpleados and DataSourceParticipantes both read this table.
            Motor.CargarDatos(dsFiltro, daParticipante, "ParticipanteG_TBS");
        }

        /// <summary>
        /// Valida si un 'Empleado/Participante' esta inscrito en algún equipo
        /// </summary>
        public bool ExisteParticipanteEquipo(decimal CodActividad, string NumDocParticipante)
        {
            // Finds a row for the document in this activity that is not in state 'CA', where the
            // activity's MODALIDAD is 'E'. Quotes in the document are doubled so it stays one
            // literal.
            string SQLExisteParticipanteBD = "SELECT 'Participante' " +
                                              " FROM ParticipanteG_TBS P " +
                                              " INNER JOIN ACTIVIDADG_TBS A ON A.CODACTIVIDAD = P.CODACTIVIDAD" +
                                              " WHERE P.NUMDOCPARTICIPANTE = '" + (NumDocParticipante ?? "").Replace("'", "''") + "'" +
                                              " AND A.MODALIDAD = 'E' " +
                                              " AND P.ESTADO NOT IN('CA') " +
                                              " AND P.CODACTIVIDAD = " + CodActividad;

            // Any non-empty scalar counts as found; the query returns the literal 'Participante'
            // for a match.
            string op = (string)Motor.LeerEscalar(SQLExisteParticipanteBD, string.Empty);
            if (string.IsNullOrEmpty(op))
                return false;
            return true;
        }

        /// <summary>
        /// Valida si el documento del empleado es del mismo genero del equipo
        /// </summary>
        public bool ValidarCategoriaEmpleado(string NumDocumento, decimal CodActividad)
        {
            // First reads the employee's sexo by document, then the activity's team category.
            dcSelValCategoria.CommandText = " select sexo from empleado_tpp " +
            " where numdocumento=" + Motor.CrearParam(dcSelValCategoria, "NumDocumento", NumDocumento);
            // The (string) cast needs the scalar to be a string, and a null result would make the
            // Equals call below throw NullReferenceException.
            string op = (string)Motor.LeerEscalar(dcSelValCategoria, "");

            // Replaces the text of the same command used above for the second read.
            dcSelValCategoria.CommandText = " select categoria from DEFINIREQUIPOG_TBS " +
            " where CodActividad=" + CodActividad;
            string opCategoria = (string)Motor.LeerEscalar(dcSelValCategoria, "");
            // Accepts when both codes are equal, or when the category is 'MX' whatever the
            // employee's code; two different codes give false.
            if (op.Equals(opCategoria) || opCategoria.Equals("MX"))
                return true;
            return false;
        }

        /// <summary>
        /// Valida si el genero del empleado es del mismo genero del equipo
        /// </summary>
        public bool ValidarCategoriaGenero(string Genero, decimal CodActividad)
        {
            // Same rule as ValidarCategoriaEmpleado, but with a code the caller passes instead of
            // one read from the employee table. A null Genero throws NullReferenceException.
            string strSQLCategoria = " select categoria from DEFINIREQUIPOG_TBS " +
                                     " where CodActividad=" + CodActividad;
            string opCategoria = (string)Motor.LeerEscalar(strSQLCategoria, "");
            if (Genero.Equals(opCategoria) || opCategoria.Equals("MX"))
                return true;
            return false;
        }

        /// <summary>
        /// Valida si el nombre del Equipo ya existe
        /// </summary>
        public string ExisteEquipo(decimal CodActividad, string NomEquipo)
        {
            // Returns the stored name of a team in the activity that matches NomEquipo, so a
            // non-empty result means the name is taken. Quotes are doubled to keep the name one
            // literal.
            string strSQLEquipo = "SELECT EQUIPO " +
                                  " FROM EquipoG_TBS " +
                                  " WHERE EQUIPO LIKE '" + (NomEquipo ?? "").Replace("'", "''") + "'" +
                                  " AND CODACTIVIDAD =" + CodActividad;
            string salida = (string)Motor.LeerEscalar(strSQLEquipo, "");
            return salida;
        }

        /// <summary>
        /// Verificar si la actividad tiene 'Fecha inicio' y 'Fecha Fin' vigente
        /// </summary>
        public bool VigenciaActividad(decimal CodActividad)
        {
            // The activity qualifies when the current time falls inside its inscription window,
            // both ends included. Each bound gets its own DateTime.Now reading.
            dcSelValActividad.CommandText = @"Select 'Actividad' from ACTIVIDADG_TBS 
                                            where CodActividad =" + Motor.CrearParam(dcSelValActividad, "CodActividad") +
                                    " and fechaHoraInicialInscripcion <=" + Motor.CrearParam(dcSelValActividad, "FechaIni") +
                                    " and fechaHoraFinalInscripcion >=" + Motor.CrearParam(dcSelValActividad, "FechaFin");

            string op;
            string Pista = " CodActividad=" + CodActividad.ToString();

            Motor.ValorParam(dcSelValActividad, "CodActividad", CodActividad);
            Motor.ValorParam(dcSelValActividad, "FechaIni", DateTime.Now);
            Motor.ValorParam(dcSelValActividad, "FechaFin", DateTime.Now);
            op = (string)Motor.LeerEscalar(dcSelValActividad, "");
            // The audit entry is written before the result is tested, so a check outside the
            // window is audited too.
            Motor.Auditoria.Pista("BS", "Participante", "S", Pista);

            // Only an empty string means no match; the query returns the literal 'Actividad' when
            // the row qualifies.
            if (op == "")
                return false;
            return true;
        }

        /// <summary>
        /// Obtiene la fecha fin de la actividad
        /// </summary>
        public DateTime ObtenerFechaFinActividad(decimal CodActividad)
        {

            // In this decimal overload the code goes through Motor.Sql.Numero, while the long
            // overload concatenates it directly.
            string strSQLAct = @"SELECT FECHAFIN 
                        FROM ACTIVIDADG_TBS 
                        WHERE CODACTIVIDAD =" + Motor.Sql.Numero(CodActividad);
            DateTime salida = (DateTime)Motor.LeerEscalar(strSQLAct, DateTime.MinValue);
            return salida;
        }
        #region Propiedades Objetos

        public DataTable DataSourceEmpleados
        {
            // Same table as DataSourceParticipantes; both are filled by CargarParticipantes.
            get { return dsFiltro.Tables["ParticipanteG_TBS"]; }
        }

        public DataTable DataSourceParticipantes
        {
            get { return dsFiltro.Tables["ParticipanteG_TBS"]; }
        }

        public DataTable Datos
        {
            // Has data only after ObtenerInfoBasicaEmpleado. A later
            // ObtenerInfoBasicaParticipanteNum load replaces the DataSet, and the
            // DataTableCollection indexer then returns null for this table name.
            get { return dsDatosEmpleado.Tables["DatosEmpleado"]; }
        }

        public DataTable DatosNumDocumento
        {
            // Filled by ObtenerInfoBasicaParticipanteNum for relacion "6", "1", "2" or "4"; after
            // ObtenerInfoBasicaEmpleado it returns null.
            get { return dsDatosEmpleado.Tables["DatosParticipanteNum"]; }
        }

        public DataTable DatosEquipo
        {
            // Throws NullReferenceException until ObtenerInformacionEquipo has run once.
            get { return dsDatosEquipo.Tables["DatosEquipo"]; }
        }


        public DataTable DatosDefinirEquipo
        {
            // Read after ObtenerDefinirEquipo; its columns are MINPARTICIPANTES and
            // MAXPARTICIPANTES.
            get { return dsDefinirEquipo.Tables["DatosDefinirEquipoEquipo"]; }
        }

        public DataTable DataSourceInscripcionActividad
        {
            // Read after SeleccionarActividad; its columns are CodActividad and
            // ActividadDescripcion.
            get { return dsInscripcionActividad.Tables["InscripcionActividad"]; }
        }

        /// <summary>
        /// Returns the activity's Modalidad as text; ExisteParticipanteEquipo matches only
        /// activities whose Modalidad is 'E'. LeerEscalar gets no second argument here, and its
        /// result goes straight to ToString.
        /// </summary>
        public string ModalidadActividad(decimal CodActividad)
        {
            string strSQLEquipo = "Select Modalidad " +
                                  "From ACTIVIDADG_TBS " +
                                  "Where CodActividad=" + Motor.Sql.Numero(CodActividad.ToString()) + "";
            string strEstado = Motor.LeerEscalar(strSQLEquipo).ToString();
            return strEstado;
        }

        /// <summary>
        /// Returns the activity's DOCUMENTOSSOPORTE value as text, read the same way as in
        /// ModalidadActividad.
        /// </summary>
        public string DocumentosSoporteActividad(decimal CodActividad)
        {
            string strSQLEquipo = "Select DOCUMENTOSSOPORTE " +
                                  "From ACTIVIDADG_TBS " +
                                  "Where CodActividad=" + Motor.Sql.Numero(CodActividad.ToString()) + "";
            string strEstado = Motor.LeerEscalar(strSQLEquipo).ToString();
            return strEstado;
        }

        /// <summary>
        /// Counts the activity's participant rows not in state 'CA' and returns true while that
        /// count is below ActividadCupo. With a cupo of 20, 19 active rows give true and 20 give
        /// false.
        /// </summary>
        public bool ControlCupoParticipantes(decimal CodActividad)
        {
            string strSQLEquipo = "Select count(*)Participantes from ParticipanteG_TBS " +
            "Where ESTADO NOT IN('CA') AND CodActividad = " + CodActividad.ToString();
            decimal Participantes = decimal.Parse(Motor.LeerEscalar(strSQLEquipo, 0).ToString());

            // With no active participants it returns true without reading the cupo, even when
            // ActividadCupo is 0.
            if (Participantes == 0) return true;
            strSQLEquipo = "Select ActividadCupo From ACTIVIDADG_TBS Where CodActividad=" + CodActividad.ToString();
            decimal ActividadCupo = decimal.Parse(Motor.LeerEscalar(strSQLEquipo, 0).ToString());
            if (Participantes < ActividadCupo) return true;

            return false;
        }

        /// <summary>
        /// True when no row outside state 'CA' exists for the activity and document. Both values
        /// pass through Motor.Sql.Numero, so the document is written into the SQL as a number.
        /// </summary>
        public bool ControlParticipante(string CodActividad, string NumDocParticipante)
        {
            string strSQLEquipo = "Select count(*)Participantes from ParticipanteG_TBS " +
            "Where ESTADO NOT IN('CA') AND CodActividad = " + Motor.Sql.Numero(CodActividad) +
            " And NumDocParticipante=" + Motor.Sql.Numero(NumDocParticipante);
            decimal Participantes = decimal.Parse(Motor.LeerEscalar(strSQLEquipo, 0).ToString());
            if (Participantes == 0) return true;
            return false;
        }

        /// <summary>
        /// Returns the employee's name from Empleado_VIPP for the code, through a (string) cast of
        /// the scalar.
        /// </summary>
        public string ValidaEmpleado(decimal CodEmpleado)
        {
            string strSQLEquipo;
            string strReturn = "";

            strSQLEquipo = "Select Empleado From Empleado_VIPP Where CodEmpleado=" + CodEmpleado.ToString();
            strReturn = (string)Motor.LeerEscalar(strSQLEquipo, "");
            return strReturn;
        }

        /// <summary>
        /// The argument is matched against Empleado_TPP.CodEmpleado, not against a document number,
        /// and the result goes through ToString and decimal.Parse.
        /// </summary>
        public decimal TipoDocParticipante(string NumDocParticipante)
        {
            string strSQLEquipo = "Select CodTipoDocumento from Empleado_TPP Where CodEmpleado = "
            + Motor.Sql.Numero(NumDocParticipante);
            decimal CodTipoDocumento = decimal.Parse(Motor.LeerEscalar(strSQLEquipo, 0).ToString());
            return CodTipoDocumento;
        }

        /// <summary>
        /// Matched against CodEmpleado, as in TipoDocParticipante.
        /// </summary>
        public string NombreParticipante(string NumDocParticipante)
        {
            string strSQLEquipo = "Select Empleado from Empleado_VIPP Where CodEmpleado = "
            + Motor.Sql.Numero(NumDocParticipante);
            string Empleado = Motor.LeerEscalar(strSQLEquipo, 0).ToString();
            // Names longer than 40 characters are cut, so a 45-character name returns its first
            // 40.
            if (Empleado.Length > 40) return Empleado.Substring(0, 40);
            return Empleado;
        }

        /// <summary>
        /// Same lookup as TipoDocParticipante, but it takes the employee code as a decimal and
        /// concatenates it directly.
        /// </summary>
        public decimal GetCodTipoDocumentoParticipante(decimal CodEmpleado)
        {
            decimal CodigoTipoDocumento;
            string strSQL = "select CodTipoDocumento " +
            " from  Empleado_Tpp where codempleado = " + CodEmpleado;
            CodigoTipoDocumento = decimal.Parse(Motor.LeerEscalar(strSQL, 0).ToString());
            return CodigoTipoDocumento;
        }

        /// <summary>
        /// Returns the name of the document type for the code, through a (string) cast of the
        /// scalar.
        /// </summary>
        public string GetTipoDocumento(decimal TipoDocumento)
        {
            string returnValue;
            string strSQL = " select tipodocumento from tipodocumento_tpp where codtipodocumento = "
            + TipoDocumento;
            returnValue = (string)Motor.LeerEscalar(strSQL, "");
            return returnValue;
        }

        /// <summary>
        /// Same rule as ControlCupoParticipantes, but it counts the activity's team rows in any
        /// state against the same ActividadCupo. With a cupo of 8, 7 teams give true and 8 give
        /// false; no teams give true without reading the cupo.
        /// </summary>
        public bool ControlCupoEquipos(decimal CodActividad)
        {
            string strSQLEquipo = "Select count(*)Equipos from EquipoG_TBS Where CodActividad = " + CodActividad.ToString();
            decimal Participantes = decimal.Parse(Motor.LeerEscalar(strSQLEquipo, 0).ToString());

            if (Participantes == 0) return true;
            strSQLEquipo = "Select ActividadCupo From ACTIVIDADG_TBS Where CodActividad=" + CodActividad.ToString();
            decimal ActividadCupo = decimal.Parse(Motor.LeerEscalar(strSQLEquipo, 0).ToString());
            if (Participantes < ActividadCupo) return true;

            return false;
        }

        /// <summary>
        /// Returns the team name for the code, through a (string) cast of the scalar.
        /// </summary>
        public string ValidaEquipo(decimal CodEquipo)
        {
            string strSQLEquipo;
            string strReturn = "";

            strSQLEquipo = "Select Equipo from EquipoG_TBS where CodEquipo=" + CodEquipo.ToString();
            strReturn = (string)Motor.LeerEscalar(strSQLEquipo, "");
            return strReturn;
        }

        public DataTable DataSource
        {
            // Filled by Seleccionar.
            get { return dsParticipante.Tables["ParticipanteG_TBS"]; }
        }

        /// <summary>
        /// Created in the constructor and filled by CargarParticipantes.
        /// </summary>
        private InscripcionEquipoFltDs dsFiltro;

		/// <summary>
		/// Builds only the filter part of a query: each non-blank argument adds " AND column= "
		/// plus a placeholder whose value is bound under the column name. With CodActividad "5" and
		/// CodEquipo "7" and the rest blank, the text gets two clauses, CODACTIVIDAD first and
		/// CODEQUIPO second; with all blank it stays empty. Because every clause starts with AND,
		/// the prefix must end in a WHERE clause that already has a condition. The local variable
		/// hides the field of the same name, so the field is not changed here.
		/// </summary>
		public IDbCommand CargarFiltro(string CodActividad, string CodProgramaTipo,string TipoDoc, string NumDocParticiparte,
        string CodEmpleado, string Relacion,string CodEquipo)
        {
            // Not disposed here: the caller puts its SELECT in front and reads this command later.
            IDbCommand dcSelFiltro = Motor.CrearCommand(cnBD);
            {
                // Whitespace-only values count as blank and add nothing. Each value is bound as a
                // string whatever the column's type.
                if (!string.IsNullOrWhiteSpace(CodActividad))
                    dcSelFiltro.CommandText += " AND CODACTIVIDAD= " + Motor.CrearParam(dcSelFiltro, "CODACTIVIDAD", CodActividad.ToString());
                if (!string.IsNullOrWhiteSpace(CodProgramaTipo))
                    dcSelFiltro.CommandText += " AND CodProgramaTipo= " + Motor.CrearParam(dcSelFiltro, "CodProgramaTipo", CodProgramaTipo.ToString());
                if (!string.IsNullOrWhiteSpace(TipoDoc))
                    dcSelFiltro.CommandText += " AND TIPODOC= " + Motor.CrearParam(dcSelFiltro, "TIPODOC", TipoDoc.ToString());
                if (!string.IsNullOrWhiteSpace(NumDocParticiparte))
                    dcSelFiltro.CommandText += " AND NUMDOCPARTICIPANTE= " + Motor.CrearParam(dcSelFiltro, "NUMDOCPARTICIPANTE", NumDocParticiparte.ToString());
               if (!string.IsNullOrWhiteSpace(CodEmpleado))
                    dcSelFiltro.CommandText += " AND CODEMPLEADO= " + Motor.CrearParam(dcSelFiltro, "CODEMPLEADO", CodEmpleado.ToString());
                if (!string.IsNullOrWhiteSpace(Relacion))
                    dcSelFiltro.CommandText += " AND RELACION= " + Motor.CrearParam(dcSelFiltro, "RELACION", Relacion.ToString());
                if (!string.IsNullOrWhiteSpace(CodEquipo))
                    dcSelFiltro.CommandText += " AND CODEQUIPO= " + Motor.CrearParam(dcSelFiltro, "CODEQUIPO", CodEquipo.ToString());

                return dcSelFiltro;
            }
        }
        #endregion
    }
}
