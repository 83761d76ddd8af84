/*
 * Reads and writes rows of the DATODIGITALXPARTICIPANTEG_TBS table through the EVROLIN.HG.BD
 * engine. The constructor builds six parameterized commands once on a single connection. Each
 * public method binds values to one of those commands, runs it through Motor, and returns a typed
 * row, a table or true. A permission check runs first unless the instance was created with
 * HumanoEL true. Insert, the three deletes and the audited select also record a JSON audit trail
 * of the row passed in.
 */
using EVROLIN.HG.BD;
using System;
using System.Data;
using System.Linq;

namespace EvbeLio.EL.BD
{
    public class DatoDigitalXParticipanteBD : BaseBD
    {
        /// <summary>
        /// Commands are built once and reused, so each call overwrites the parameter values left by
        /// the previous call on the same command.
        /// </summary>
        private System.Data.IDbCommand dcInsertar;
        private System.Data.IDbCommand dcEliminar;
        private System.Data.IDbCommand dcEliminarEquipo;
        private System.Data.IDbCommand dcEliminarParticipante;
        private System.Data.IDbCommand dcSeleccionar;
        private System.Data.IDbCommand dcFiltrar;
        /// <summary>
        /// One connection shared by all six commands.
        /// </summary>
        private System.Data.IDbConnection cnBD;
        /// <summary>
        /// When true, every method skips Motor.Seguridad.Permiso; when false, each method checks
        /// the table permission for its operation before touching the database.
        /// </summary>
        private bool esHumanoEL = false;

        public DatoDigitalXParticipanteBD(EVROLIN.HG.BD.Motor MotorBD, bool HumanoEL) : base(MotorBD)
        {
            esHumanoEL = HumanoEL;
            cnBD = Motor.CrearConnection();

            dcInsertar = MotorBD.CrearCommand(cnBD);
            dcEliminar = MotorBD.CrearCommand(cnBD);
            dcEliminarEquipo = MotorBD.CrearCommand(cnBD);
            dcEliminarParticipante = MotorBD.CrearCommand(cnBD);
            dcSeleccionar = MotorBD.CrearCommand(cnBD);
            dcFiltrar = MotorBD.CrearCommand(cnBD);

            // Each CrearParam call registers a named parameter on the command and returns the
            // placeholder text interpolated into the SQL; the same names must be used later in
            // ValorParam.
            dcInsertar.CommandText = $@"INSERT INTO DATODIGITALXPARTICIPANTEG_TBS (CODDATODIGITALXPARTICIPANTE, NUMDOCPARTICIPANTE, CODEQUIPO, NOMBRE, ARCHIVO, KBYTES, FORMATO, FECHACREACION,CODTIPODATODIGITAL) VALUES (
                                        {Motor.CrearParam(dcInsertar, "CODDATODIGITALXPARTICIPANTE")},
                                        {Motor.CrearParam(dcInsertar, "NUMDOCPARTICIPANTE")},
                                        {Motor.CrearParam(dcInsertar, "CODEQUIPO")},
                                        {Motor.CrearParam(dcInsertar, "NOMBRE")},
                                        {Motor.CrearParam(dcInsertar, "ARCHIVO")},
                                        {Motor.CrearParam(dcInsertar, "KBYTES")},
                                        {Motor.CrearParam(dcInsertar, "FORMATO")},
                                        {Motor.CrearParam(dcInsertar, "FECHACREACION")},
                                        {Motor.CrearParam(dcInsertar, "CODTIPODATODIGITAL")})";

            // Removes at most the single row with this key.
            dcEliminar.CommandText = $@"DELETE DATODIGITALXPARTICIPANTEG_TBS WHERE CODDATODIGITALXPARTICIPANTE = {Motor.CrearParam(dcEliminar, "CODDATODIGITALXPARTICIPANTE")}";

            // Removes every row of the team, whatever the participant.
            dcEliminarEquipo.CommandText = $@"DELETE DATODIGITALXPARTICIPANTEG_TBS WHERE CODEQUIPO = {Motor.CrearParam(dcEliminarEquipo, "CODEQUIPO")}";

            // Narrower than the team delete: only rows matching both the team and the participant
            // document number.
            dcEliminarParticipante.CommandText = $@"DELETE DATODIGITALXPARTICIPANTEG_TBS WHERE CODEQUIPO = {Motor.CrearParam(dcEliminarParticipante, "CODEQUIPO")} AND NUMDOCPARTICIPANTE = {Motor.CrearParam(dcEliminarParticipante, "NUMDOCPARTICIPANTE")}";

            // Looks up one row by its key, so the result table holds zero or one row.
            dcSeleccionar.CommandText = $@"SELECT CODDATODIGITALXPARTICIPANTE, 
                                                 NUMDOCPARTICIPANTE,
                                                 CODEQUIPO,
                                                 NOMBRE,
                                                 ARCHIVO, 
                                                 KBYTES, 
                                                 FORMATO,
                                                 FECHACREACION,CODTIPODATODIGITAL
                                          FROM DATODIGITALXPARTICIPANTEG_TBS
                                          WHERE CODDATODIGITALXPARTICIPANTE = {Motor.CrearParam(dcSeleccionar, "CODDATODIGITALXPARTICIPANTE")}";

            // Returns every row for one participant within one team; both conditions must match.
            dcFiltrar.CommandText = $@"SELECT CODDATODIGITALXPARTICIPANTE, 
                                             NUMDOCPARTICIPANTE,
                                             CODEQUIPO, 
                                             NOMBRE,
                                             ARCHIVO, 
                                             KBYTES, 
                                             FORMATO,
                                             FECHACREACION,CODTIPODATODIGITAL
                                      FROM DATODIGITALXPARTICIPANTEG_TBS
                                      WHERE NUMDOCPARTICIPANTE = {Motor.CrearParam(dcFiltrar, "NUMDOCPARTICIPANTE")} AND CODEQUIPO = {Motor.CrearParam(dcFiltrar, "CODEQUIPO")}";

        }

        /// <summary>
        /// Checks the insert permission "I", takes a new key from the table's sequence, binds all
        /// columns, executes, then audits. The generated key is written back into Modelo, so the
        /// caller gets the new key through the returned row.
        /// </summary>
        public DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTEG_TBSRow Insertar(DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTEG_TBSRow Modelo)
        {
            if (!esHumanoEL) Motor.Seguridad.Permiso("DATODIGITALXPARTICIPANTEG_TBS", "I");

            Modelo.CODDATODIGITALXPARTICIPANTE = (decimal)Motor.ValorSecuencia("DATODIGITALXPARTICIPANTEG_TBS");
            Motor.ValorParam(dcInsertar, "CODDATODIGITALXPARTICIPANTE", Modelo.CODDATODIGITALXPARTICIPANTE);
            Motor.ValorParam(dcInsertar, "NUMDOCPARTICIPANTE", Modelo.NUMDOCPARTICIPANTE);
            Motor.ValorParam(dcInsertar, "CODEQUIPO", Modelo.CODEQUIPO);
            Motor.ValorParam(dcInsertar, "NOMBRE", Modelo.NOMBRE);
            Motor.ValorParam(dcInsertar, "ARCHIVO", Modelo.ARCHIVO);
            Motor.ValorParam(dcInsertar, "KBYTES", Modelo.KBYTES);
            Motor.ValorParam(dcInsertar, "FORMATO", Modelo.FORMATO);
            // The creation date is the current local time, not Modelo.FECHACREACION, and it is not
            // copied back into Modelo, so the returned row keeps whatever date it had.
            Motor.ValorParam(dcInsertar, "FECHACREACION", System.DateTime.Now);
            Motor.ValorParam(dcInsertar, "CODTIPODATODIGITAL", Modelo.CODTIPODATODIGITAL);

            Motor.EjecutarNoQuery(dcInsertar);

            // Serialized after the key assignment, so the audit JSON includes the new key.
            string jsonPista = SerializarJson(Modelo);
            Motor.Auditoria.Pista("BS", "DATODIGITALXPARTICIPANTEG_TBS", "I", jsonPista);

            return Modelo;
        }

        /// <summary>
        /// Deletes by key only; other fields of Modelo are read only for the audit JSON. Returns
        /// true once execution returns, without reporting whether any row matched.
        /// </summary>
        public bool Eliminar(DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTEG_TBSRow Modelo)
        {
            if (!esHumanoEL) Motor.Seguridad.Permiso("DATODIGITALXPARTICIPANTEG_TBS", "D");

            Motor.ValorParam(dcEliminar, "CODDATODIGITALXPARTICIPANTE", Modelo.CODDATODIGITALXPARTICIPANTE);

            // The JSON is taken before the delete runs, and the trail is written after it, so if
            // execution throws no trail is recorded.
            string jsonPista = SerializarJson(Modelo);
            Motor.EjecutarNoQuery(dcEliminar);
            Motor.Auditoria.Pista("BS", "DATODIGITALXPARTICIPANTEG_TBS", "D", jsonPista);

            return true;
        }
        /// <summary>
        /// Only Modelo.CODEQUIPO is used for the delete; the audit still records just this one
        /// Modelo even when many rows of the team are removed.
        /// </summary>
        public bool EliminarEquipo(DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTEG_TBSRow Modelo)
        {
            if (!esHumanoEL) Motor.Seguridad.Permiso("DATODIGITALXPARTICIPANTEG_TBS", "D");

            Motor.ValorParam(dcEliminarEquipo, "CODEQUIPO", Modelo.CODEQUIPO);

            string jsonPista = SerializarJson(Modelo);
            Motor.EjecutarNoQuery(dcEliminarEquipo);
            Motor.Auditoria.Pista("BS", "DATODIGITALXPARTICIPANTEG_TBS", "D", jsonPista);

            return true;
        }
        /// <summary>
        /// Uses both CODEQUIPO and NUMDOCPARTICIPANTE from Modelo; the audit entry records the
        /// Modelo passed in.
        /// </summary>
        public bool EliminarParticipante(DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTEG_TBSRow Modelo)
        {
            if (!esHumanoEL) Motor.Seguridad.Permiso("DATODIGITALXPARTICIPANTEG_TBS", "D");

            Motor.ValorParam(dcEliminarParticipante, "CODEQUIPO", Modelo.CODEQUIPO);
            Motor.ValorParam(dcEliminarParticipante, "NUMDOCPARTICIPANTE", Modelo.NUMDOCPARTICIPANTE);

            string jsonPista = SerializarJson(Modelo);
            Motor.EjecutarNoQuery(dcEliminarParticipante);
            Motor.Auditoria.Pista("BS", "DATODIGITALXPARTICIPANTEG_TBS", "D", jsonPista);

            return true;
        }

        /// <summary>
        /// Reads only Modelo.CODDATODIGITALXPARTICIPANTE and returns the matching row, or null
        /// through FirstOrDefault when none exists. The audit trail records the Modelo passed in,
        /// not the row found.
        /// </summary>
        public DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTEG_TBSRow Seleccionar(DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTEG_TBSRow Modelo)
        {
            DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTEG_TBSDataTable tblDatos = new DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTEG_TBSDataTable();
            if (!esHumanoEL) Motor.Seguridad.Permiso("DATODIGITALXPARTICIPANTEG_TBS", "S");

            Motor.ValorParam(dcSeleccionar, "CODDATODIGITALXPARTICIPANTE", Modelo.CODDATODIGITALXPARTICIPANTE);

            Motor.CargarDatos(tblDatos, dcSeleccionar, true);

            string jsonPista = SerializarJson(Modelo);
            Motor.Auditoria.Pista("BS", "DATODIGITALXPARTICIPANTEG_TBS", "S", jsonPista);

            return tblDatos.FirstOrDefault();
        }

        /// <summary>
        /// Same lookup as the other overload, but writes no audit trail.
        /// </summary>
        public DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTEG_TBSRow Seleccionar(DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTEG_TBSRow Modelo, bool auditoriaConsulta)
        {
            DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTEG_TBSDataTable tblDatos = new DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTEG_TBSDataTable();
            if (!esHumanoEL) Motor.Seguridad.Permiso("DATODIGITALXPARTICIPANTEG_TBS", "S");

            Motor.ValorParam(dcSeleccionar, "CODDATODIGITALXPARTICIPANTE", Modelo.CODDATODIGITALXPARTICIPANTE);

            Motor.CargarDatos(tblDatos, dcSeleccionar, true);

            return tblDatos.FirstOrDefault();
        }

        /// <summary>
        /// Returns a new typed table that is empty when nothing matches, never null. No audit trail
        /// is written for this query.
        /// </summary>
        public DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTEG_TBSDataTable Filtrar(decimal codEquipo,string NumDocParticipante)
        {
            DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTEG_TBSDataTable tblDatos = new DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTEG_TBSDataTable();

            if (!esHumanoEL) Motor.Seguridad.Permiso("DATODIGITALXPARTICIPANTEG_TBS", "S");
            Motor.ValorParam(dcFiltrar, "CODEQUIPO", codEquipo);
            Motor.ValorParam(dcFiltrar, "NUMDOCPARTICIPANTE", NumDocParticipante);
            Motor.CargarDatos(tblDatos, dcFiltrar, true);

            return tblDatos;
        }
        /// <summary>
        /// Delegates to the audit component so every trail in this class uses the same
        /// serialization.
        /// </summary>
        private string SerializarJson(DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTEG_TBSRow Modelo)
        {
            return Motor.Auditoria.SerializarJson(Modelo);
        }

    }
}
