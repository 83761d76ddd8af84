/*
 * Reads and writes rows of DATODIGITALXPARTICIPANTEG_TBS, which tie a record (NOMBRE, ARCHIVO,
 * KBYTES, FORMATO, FECHACREACION, CODTIPODATODIGITAL) to a participant document number and,
 * optionally, a team code. The constructor builds every SQL command once, all on a single
 * connection with named parameters. Each public method then fills those parameters and runs its
 * command through Motor, and most of them also write an audit trail entry holding the row
 * serialized to JSON. Unless the instance was built with HumanoEL true, every public method first
 * asks Motor.Seguridad for permission on the table, using a one-letter action code: I, D or S.
 */
using EVROLIN.HG.BD;
using System;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace EvbeLio.BS.BD
{
    public class DatoDigitalXParticipanteBD : BaseBD
    {
        /// <summary>
        /// Commands are prepared once here and reused on every call, so parameter values stay on
        /// the command object from one call to the next.
        /// </summary>
        IDbCommand dcInsertar;
        IDbCommand dcEliminar;
        IDbCommand dcEliminarEquipo;
        IDbCommand dcEliminarParticipante;

        IDbCommand dcSeleccionar;
        IDbCommand dcFiltrar;
        IDbCommand dcFiltrarParticipante;

        /// <summary>
        /// Shared by all seven commands and created through Motor.CrearConnection; this class never
        /// opens or closes it directly.
        /// </summary>
        IDbConnection cnBD;

        /// <summary>
        /// When true, every Motor.Seguridad.Permiso check below is skipped; the rest of each
        /// operation runs the same.
        /// </summary>
        bool esHumanoEL = false;

        public DatoDigitalXParticipanteBD(Motor MotorBD, bool HumanoEL)
            : base(MotorBD)
        {
            esHumanoEL = HumanoEL;
            cnBD = Motor.CrearConnection();

            #region Crear Comandos

            dcInsertar = MotorBD.CrearCommand(cnBD);
            dcEliminar = MotorBD.CrearCommand(cnBD);
            dcEliminarEquipo = MotorBD.CrearCommand(cnBD);
            dcEliminarParticipante = MotorBD.CrearCommand(cnBD);

            dcSeleccionar = MotorBD.CrearCommand(cnBD);
            dcFiltrar = MotorBD.CrearCommand(cnBD);
            dcFiltrarParticipante = MotorBD.CrearCommand(cnBD);

            #endregion

            #region Texto Comandos

            // Motor.CrearParam returns the placeholder text that is embedded in the SQL. Later
            // ValorParam calls on the same command use these same names to supply values.
            dcInsertar.CommandText = @"INSERT INTO DATODIGITALXPARTICIPANTEG_TBS (CODDATODIGITALXPARTICIPANTE, NUMDOCPARTICIPANTE, CODEQUIPO, NOMBRE, ARCHIVO, KBYTES, FORMATO, FECHACREACION,CODTIPODATODIGITAL) VALUES (
                                        " + Motor.CrearParam(dcInsertar, "CODDATODIGITALXPARTICIPANTE") + @",
                                        " + Motor.CrearParam(dcInsertar, "NUMDOCPARTICIPANTE") + @",
                                        " + Motor.CrearParam(dcInsertar, "CODEQUIPO") + @",
                                        " + Motor.CrearParam(dcInsertar, "NOMBRE") + @",
                                        " + Motor.CrearParam(dcInsertar, "ARCHIVO") + @",
                                        " + Motor.CrearParam(dcInsertar, "KBYTES") + @",
                                        " + Motor.CrearParam(dcInsertar, "FORMATO") + @",
                                        " + Motor.CrearParam(dcInsertar, "FECHACREACION") + @",
                                        " + Motor.CrearParam(dcInsertar, "CODTIPODATODIGITAL") + @"
                                        )";

            dcEliminar.CommandText = "DELETE DATODIGITALXPARTICIPANTEG_TBS WHERE CODDATODIGITALXPARTICIPANTE = " + Motor.CrearParam(dcEliminar, "CODDATODIGITALXPARTICIPANTE");
            dcEliminarEquipo.CommandText = "DELETE DATODIGITALXPARTICIPANTEG_TBS WHERE CODEQUIPO = " + Motor.CrearParam(dcEliminarEquipo, "CODEQUIPO");
            // Both conditions must hold. Under SQL equality a row whose CODEQUIPO is NULL never
            // matches, so participant rows that have no team are not removed here.
            dcEliminarParticipante.CommandText = "DELETE DATODIGITALXPARTICIPANTEG_TBS WHERE CODEQUIPO = " + Motor.CrearParam(dcEliminarParticipante, "CODEQUIPO") + " AND NUMDOCPARTICIPANTE = " + Motor.CrearParam(dcEliminarParticipante, "NUMDOCPARTICIPANTE");

            dcSeleccionar.CommandText = @"SELECT CODDATODIGITALXPARTICIPANTE, 
                                                 NUMDOCPARTICIPANTE,
                                                 CODEQUIPO,
                                                 NOMBRE,
                                                 ARCHIVO, 
                                                 KBYTES, 
                                                 FORMATO,
                                                 FECHACREACION,CODTIPODATODIGITAL
                                          FROM DATODIGITALXPARTICIPANTEG_TBS
                                          WHERE CODDATODIGITALXPARTICIPANTE = " + Motor.CrearParam(dcSeleccionar, "CODDATODIGITALXPARTICIPANTE");


            dcFiltrar.CommandText = @"SELECT CODDATODIGITALXPARTICIPANTE, 
                                             NUMDOCPARTICIPANTE,
                                             CODEQUIPO, 
                                             NOMBRE,
                                             ARCHIVO, 
                                             KBYTES, 
                                             FORMATO,
                                             FECHACREACION,CODTIPODATODIGITAL
                                      FROM DATODIGITALXPARTICIPANTEG_TBS
                                      WHERE NUMDOCPARTICIPANTE = " + Motor.CrearParam(dcFiltrar, "NUMDOCPARTICIPANTE") + " AND CODEQUIPO = " + Motor.CrearParam(dcFiltrar, "CODEQUIPO");

            // Complements the insert mapping. Rows saved with CODEQUIPO 0 are stored as NULL, and
            // only this IS NULL condition finds them.
            dcFiltrarParticipante.CommandText = @"SELECT CODDATODIGITALXPARTICIPANTE, 
                                             NUMDOCPARTICIPANTE,
                                             CODEQUIPO, 
                                             NOMBRE,
                                             ARCHIVO, 
                                             KBYTES, 
                                             FORMATO,
                                             FECHACREACION,CODTIPODATODIGITAL
                                      FROM DATODIGITALXPARTICIPANTEG_TBS
                                      WHERE NUMDOCPARTICIPANTE = " + Motor.CrearParam(dcFiltrarParticipante, "NUMDOCPARTICIPANTE") + " AND CODEQUIPO IS NULL ";

            #endregion
        }

        public DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSRow Insertar(DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSRow Modelo)
        {
            if (!esHumanoEL) Motor.Seguridad.Permiso("DATODIGITALXPARTICIPANTEG_TBS", "I");

            // The new key comes from Motor's sequence for this table and is written back into
            // Modelo. That way both the returned row and the audit JSON carry it.
            Modelo.CODDATODIGITALXPARTICIPANTE = (decimal)Motor.ValorSecuencia("DATODIGITALXPARTICIPANTEG_TBS");

            Motor.ValorParam(dcInsertar, "CODDATODIGITALXPARTICIPANTE", Modelo.CODDATODIGITALXPARTICIPANTE);
            Motor.ValorParam(dcInsertar, "NUMDOCPARTICIPANTE", Modelo.NUMDOCPARTICIPANTE);
            // A team code of 0 means "no team". For example, CODEQUIPO 0 is inserted as NULL,
            // while 15 is inserted as 15.
            if (Modelo.CODEQUIPO == 0)
            {
                Motor.ValorParam(dcInsertar, "CODEQUIPO", System.DBNull.Value);
            }
            else
            {
                Motor.ValorParam(dcInsertar, "CODEQUIPO", Modelo.CODEQUIPO);
            }
            Motor.ValorParam(dcInsertar, "NOMBRE", Modelo.NOMBRE);
            Motor.ValorParam(dcInsertar, "ARCHIVO", Modelo.ARCHIVO);
            Motor.ValorParam(dcInsertar, "KBYTES", Modelo.KBYTES);
            Motor.ValorParam(dcInsertar, "FORMATO", Modelo.FORMATO);
            // The creation time is taken from the server clock at insert and is not copied into
            // Modelo. The returned row and the audit JSON therefore keep whatever FECHACREACION
            // the caller set.
            Motor.ValorParam(dcInsertar, "FECHACREACION", DateTime.Now);
            Motor.ValorParam(dcInsertar, "CODTIPODATODIGITAL", Modelo.CODTIPODATODIGITAL);

            Motor.EjecutarNoQuery(dcInsertar);
            // The audit entry is written only after EjecutarNoQuery returns. If the insert throws,
            // no trail is recorded.
            String Cadena = SerializarJson(Modelo);
            Motor.Auditoria.Pista("BS", "DATODIGITALXPARTICIPANTEG_TBS", "I", Cadena);
            return Modelo;
        }

        public bool Eliminar(DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSRow Modelo)
        {
            if (!esHumanoEL) Motor.Seguridad.Permiso("DATODIGITALXPARTICIPANTEG_TBS", "D");

            Motor.ValorParam(dcEliminar, "CODDATODIGITALXPARTICIPANTE", Modelo.CODDATODIGITALXPARTICIPANTE);


            // The JSON is built from the caller's row, not from the stored one, so the audit
            // records whatever values the caller passed in, beyond the key.
            String Cadena = SerializarJson(Modelo);
            Motor.EjecutarNoQuery(dcEliminar);

            Motor.Auditoria.Pista("BS", "DATODIGITALXPARTICIPANTEG_TBS", "D", Cadena);
            // Returns true whenever EjecutarNoQuery completes, whether zero or more rows were
            // deleted.
            return true;
        }

        public bool EliminarEquipo(DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSRow Modelo)
        {
            if (!esHumanoEL) Motor.Seguridad.Permiso("DATODIGITALXPARTICIPANTEG_TBS", "D");


            // Removes every row with this team code, yet writes only one audit entry, for the
            // passed row. A CODEQUIPO of 0 matches no stored row, because no-team rows hold NULL.
            Motor.ValorParam(dcEliminarEquipo, "CODEQUIPO", Modelo.CODEQUIPO);

            String Cadena = SerializarJson(Modelo);
            Motor.EjecutarNoQuery(dcEliminarEquipo);

            Motor.Auditoria.Pista("BS", "DATODIGITALXPARTICIPANTEG_TBS", "D", Cadena);
            return true;
        }

        public bool EliminarParticipante(DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSRow Modelo)
        {
            if (!esHumanoEL) Motor.Seguridad.Permiso("DATODIGITALXPARTICIPANTEG_TBS", "D");


            Motor.ValorParam(dcEliminarParticipante, "CODEQUIPO", Modelo.CODEQUIPO);
            Motor.ValorParam(dcEliminarParticipante, "NUMDOCPARTICIPANTE", Modelo.NUMDOCPARTICIPANTE);

            String Cadena = SerializarJson(Modelo);
            Motor.EjecutarNoQuery(dcEliminarParticipante);

            Motor.Auditoria.Pista("BS", "DATODIGITALXPARTICIPANTEG_TBS", "D", Cadena);
            return true;
        }

        /// <summary>
        /// Loads at most one row by key and returns null through FirstOrDefault when none matches.
        /// The audit entry logs the requested row, not the loaded one.
        /// </summary>
        public DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSRow Seleccionar(DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSRow Modelo)
        {
            DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSDataTable Tabla = new DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSDataTable();
            if (!esHumanoEL) Motor.Seguridad.Permiso("DATODIGITALXPARTICIPANTEG_TBS", "S");

            Motor.ValorParam(dcSeleccionar, "CODDATODIGITALXPARTICIPANTE", Modelo.CODDATODIGITALXPARTICIPANTE);


            Motor.CargarDatos(Tabla, dcSeleccionar, true);

            String Cadena = SerializarJson(Modelo);

            Motor.Auditoria.Pista("BS", "DATODIGITALXPARTICIPANTEG_TBS", "S", Cadena);

            return Tabla.FirstOrDefault();
        }
        /// <summary>
        /// Same lookup as the overload above, but it writes no audit trail entry.
        /// </summary>
        public DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSRow Seleccionar(DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSRow Modelo, bool auditoriaConsulta)
        {
            DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSDataTable Tabla = new DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSDataTable();
            if (!esHumanoEL) Motor.Seguridad.Permiso("DATODIGITALXPARTICIPANTEG_TBS", "S");

            Motor.ValorParam(dcSeleccionar, "CODDATODIGITALXPARTICIPANTE", Modelo.CODDATODIGITALXPARTICIPANTE);


            Motor.CargarDatos(Tabla, dcSeleccionar, true);

            return Tabla.FirstOrDefault();
        }

        /// <summary>
        /// Returns every row for this participant within one team, as a new table; an empty table
        /// means no matches. No audit entry is written.
        /// </summary>
        public DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSDataTable Filtrar(decimal codEquipo, string NumDocParticipante)
        {

            DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSDataTable Tabla = new DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSDataTable();
            if (!esHumanoEL) Motor.Seguridad.Permiso("DATODIGITALXPARTICIPANTEG_TBS", "S");
            Motor.ValorParam(dcFiltrar, "NUMDOCPARTICIPANTE", NumDocParticipante);
            Motor.ValorParam(dcFiltrar, "codEquipo", codEquipo);



            Motor.CargarDatos(Tabla, dcFiltrar, true);
            return Tabla;
        }
        /// <summary>
        /// Returns only the participant's rows that have no team, meaning rows inserted with
        /// CODEQUIPO 0.
        /// </summary>
        public DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSDataTable Filtrar(string NumDocParticipante)
        {

            DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSDataTable Tabla = new DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSDataTable();
            if (!esHumanoEL) Motor.Seguridad.Permiso("DATODIGITALXPARTICIPANTEG_TBS", "S");
            Motor.ValorParam(dcFiltrarParticipante, "NUMDOCPARTICIPANTE", NumDocParticipante);

            Motor.CargarDatos(Tabla, dcFiltrarParticipante, true);
            return Tabla;
        }

        /// <summary>
        /// Delegates to Motor.Auditoria so every audit entry in this class uses the same JSON
        /// format.
        /// </summary>
        private string SerializarJson(DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSRow Modelo)
        {
            return Motor.Auditoria.SerializarJson(Modelo);
        }
    }
}
