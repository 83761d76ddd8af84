/*
 * Each method opens its own connection and command through Motor, binds every caller value with
 * Motor.CrearParam, and then either fills a table, reads a single value with a fallback, or runs
 * an insert or update. The only shared state is dsGestionarSolicitud: the constructor creates it
 * with one table, CargarGestionar loads that table, and DataSourceGestionar hands it out. The
 * lookups return a role or a user, falling back to a default the caller passes in. The writes
 * record the assignment, the new state and a log entry, each as its own statement.
 */
using System;
using System.Data;
using System.IO;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// Requests (Solicitud_TH) assigned to a user, their log (SolicitudBitacora_TH) and their
    /// move along the state flow, for GestionarSolicitudUC and GestionarSolicitudPrc. The
    /// tables and columns are those that EvbeLio.EL.BD.SolicitudBD and the screen's own
    /// queries use.
    /// </summary>
    public class GestionarSolicitudBD : BaseBD
    {
        /// <summary>
        /// Lives as long as this object, so each CargarGestionar call loads into the same DataTable
        /// instance that DataSourceGestionar returns.
        /// </summary>
        private DataSet dsGestionarSolicitud;

        public GestionarSolicitudBD(Motor MotorBD) : base(MotorBD)
        {
            dsGestionarSolicitud = new DataSet("GestionarSolicitudDs");
            // No columns are declared here, so the table's shape is whatever the CargarGestionar
            // query brings.
            dsGestionarSolicitud.Tables.Add("GestionarSolicitud");
        }

        public DataTable DataSourceGestionar
        {
            get { return dsGestionarSolicitud.Tables["GestionarSolicitud"]; }
        }

        /// <summary>
        /// The user's requests, in the grid's order: state code, type, request code, then the
        /// request's data. GestionarSolicitudUC reads cells 0 and 2 by position.
        /// </summary>
        public void CargarGestionar(string Usuario)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand cm = Motor.CrearCommand(cn))
            {
                // The comma join keeps only requests whose type and state codes both match a row
                // in solicitudtipo_th and solicitudestado_th. A request with an unknown code is
                // left out of the grid.
                cm.CommandText = " select sl.CodSolicitudEstado, st.SolicitudTipo, sl.CodSolicitud, sl.CodEmpleado, sl.NumVinculacion, " +
                                 " sl.FechaHoraSolicitud, sl.FechaHoraAsignacion, se.SolicitudEstado, sl.Observaciones " +
                                 " from Solicitud_th sl, solicitudtipo_th st, solicitudestado_th se " +
                                 " where st.codsolicitudtipo = sl.codsolicitudtipo and se.codsolicitudestado = sl.codsolicitudestado " +
                                 " and sl.Usuario = " + Motor.CrearParam(cm, "Usuario", Usuario) +
                                 " order by sl.CodSolicitud asc";
                Motor.CargarDatos(DataSourceGestionar, cm);
            }
        }

        /// <summary>
        /// Writes the request's file (SolicitudArchivo) to the stream; nothing when it has none.
        /// </summary>
        public void LeerArchivo(Stream stSalida, decimal CodSolicitud)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand cm = Motor.CrearCommand(cn))
            {
                // The command is not run here. UtilHGBD receives it ready to use and is disposed
                // by its using block once it has written to the stream.
                cm.CommandText = "Select SolicitudArchivo from Solicitud_TH where CodSolicitud = " + Motor.CrearParam(cm, "CodSolicitud", CodSolicitud);
                using (UtilHGBD util = new UtilHGBD(Motor))
                {
                    util.DescargarArchivoChunk(stSalida, cm);
                }
            }
        }

        public void InsertarSolicitudBitacora(Decimal CodSolicitud, Decimal SecuenciaSolicitudBitacora, DateTime FechaHoraSolicitudBitacora, Decimal CodSolicitudEstadoOrigen, Decimal CodSolicitudEstadoDestino, String UsuarioOrigen, String Observaciones)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand cm = Motor.CrearCommand(cn))
            {
                // Every value, including SecuenciaSolicitudBitacora and the timestamp, comes from
                // the caller. Nothing here works out the next sequence or the current time.
                cm.CommandText = "INSERT INTO SolicitudBitacora_TH (CodSolicitud, SecuenciaSolicitudBitacora, FechaHoraSolicitudBitacora, CodSolicitudEstadoOrigen, CodSolicitudEstadoDestino, UsuarioOrigen, Observaciones) VALUES (" +
                                 Motor.CrearParam(cm, "CodSolicitud", CodSolicitud) + "," + Motor.CrearParam(cm, "SecuenciaSolicitudBitacora", SecuenciaSolicitudBitacora) + "," +
                                 Motor.CrearParam(cm, "FechaHoraSolicitudBitacora", FechaHoraSolicitudBitacora) + "," + Motor.CrearParam(cm, "CodSolicitudEstadoOrigen", CodSolicitudEstadoOrigen) + "," +
                                 Motor.CrearParam(cm, "CodSolicitudEstadoDestino", CodSolicitudEstadoDestino) + "," + Motor.CrearParam(cm, "UsuarioOrigen", UsuarioOrigen) + "," +
                                 Motor.CrearParam(cm, "Observaciones", Observaciones) + ")";
                Motor.EjecutarNoQuery(cm);
            }
        }

        /// <summary>
        /// Observaciones may be DBNull.Value, which clears them.
        /// </summary>
        public void ActualizarEstadoObservaciones(Decimal CodSolicitud, Decimal CodSolicitudEstado, Object Observaciones)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand cm = Motor.CrearCommand(cn))
            {
                // State and observations change in one statement. When CodSolicitud matches no
                // row, nothing is updated.
                cm.CommandText = "UPDATE Solicitud_TH SET CodSolicitudEstado = " + Motor.CrearParam(cm, "CodSolicitudEstado", CodSolicitudEstado) +
                                 ", Observaciones = " + Motor.CrearParam(cm, "Observaciones", Observaciones) +
                                 " WHERE CodSolicitud = " + Motor.CrearParam(cm, "CodSolicitud", CodSolicitud);
                Motor.EjecutarNoQuery(cm);
            }
        }

        public void ActualizarUsuario(Decimal CodSolicitud, String Usuario)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand cm = Motor.CrearCommand(cn))
            {
                // The assignment time is DateTime.Now on the machine running this code, taken
                // while the command text is built, not the database server's clock.
                cm.CommandText = "UPDATE Solicitud_TH SET Usuario = " + Motor.CrearParam(cm, "Usuario", Usuario) +
                                 ", FechaHoraAsignacion = " + Motor.CrearParam(cm, "FechaHoraAsignacion", DateTime.Now) +
                                 " WHERE CodSolicitud = " + Motor.CrearParam(cm, "CodSolicitud", CodSolicitud);
                Motor.EjecutarNoQuery(cm);
            }
        }

        /// <summary>
        /// The user when an available user of that name holds the role; an empty string otherwise.
        /// </summary>
        public string TieneRolSiguienteEstado(string Usuario, string Rol)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand cm = Motor.CrearCommand(cn))
            {
                // The query returns the user name itself, so for Usuario "U1" and Rol "R" the
                // result is "U1" only when a row for both has Disponible = 'S'.
                cm.CommandText = "Select Usuario from DisponibilidadUsuario_TFD where Disponible = 'S' and Usuario = " + Motor.CrearParam(cm, "Usuario", Usuario) +
                                 " and Rol = " + Motor.CrearParam(cm, "Rol", Rol);
                return (string)Motor.LeerEscalar(cm, "");
            }
        }

        /// <summary>
        /// The role that handles the destination state of the request's flow; RolDefecto when
        /// the state names none.
        /// </summary>
        public string RolSiguienteEstado(decimal CodSolicitud, decimal CodSolicitudEstadoDestino, string RolDefecto)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand cm = Motor.CrearCommand(cn))
            {
                // The "se.CodSolicitudTipo is null" branch lets a state row shared by all request
                // types match as well as one tied to the request's type. If both exist for the
                // destination state, the query has no order by to say which comes first.
                cm.CommandText = "Select se.Rol from Solicitud_TH s, SolicitudEstado_TH se where (s.CodSolicitudTipo = se.CodSolicitudTipo or se.CodSolicitudTipo is null) " +
                                 " and s.CodSolicitud = " + Motor.CrearParam(cm, "CodSolicitud", CodSolicitud) +
                                 " and se.CodSolicitudEstado = " + Motor.CrearParam(cm, "CodSolicitudEstado", CodSolicitudEstadoDestino);
                return (string)Motor.LeerEscalar(cm, RolDefecto);
            }
        }

        /// <summary>
        /// The first available user of the role in CargaTrabajo_HG order, as EvbeLio.EL.BD.SolicitudBD
        /// picks it; UsuarioDefecto when none is available.
        /// </summary>
        public string UsuarioMenorCarga(string Rol, string UsuarioDefecto)
        {
            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand cm = Motor.CrearCommand(cn))
            {
                // Motor.Sql.Owner() adds the engine's owner prefix so the function call resolves.
                // The descending sort puts the user with the highest CargaTrabajo_HG value at the
                // top of the result that LeerEscalar reads.
                cm.CommandText = "Select Usuario from DisponibilidadUsuario_TFD where Disponible = 'S' and Rol = " + Motor.CrearParam(cm, "Rol", Rol) +
                                 " order by " + Motor.Sql.Owner() + "CargaTrabajo_HG(Usuario) desc";
                return (string)Motor.LeerEscalar(cm, UsuarioDefecto);
            }
        }
    }
}
