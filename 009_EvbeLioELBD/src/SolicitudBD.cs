/*
 * Reads and writes request records through the Motor layer: Insertar stores a new request with a
 * file's bytes as a blob, CargarDatos fills the GestionarSolicitud table with an employee's
 * requests, and the other methods fetch single values. Insertar, SoliciudEstadoRol and
 * UsuarioMenorCarga open their own connection per call, while the remaining queries build commands
 * on the cnBD connection created in the constructor.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System;
using System.Data;
using System.IO;

namespace EvbeLio.EL.BD
{
    public class SolicitudBD : BaseBD
    {
        /// <summary>
        /// Created once in the constructor and reused by ObtenerNumVinculacion, CargarDatos and
        /// ObtenerEstadoInicial; their commands are disposed, but this connection stays with the
        /// instance.
        /// </summary>
        IDbConnection cnBD;
        IDbCommand dcSel;

        /// <summary>
        /// Typed dataset whose GestionarSolicitud table CargarDatos fills and DataSourceGestionar
        /// exposes.
        /// </summary>
        public GestionarSolicitudDs dsGestionarSolicitud;
        public SolicitudBD(Motor MotorBD) : base(MotorBD)
        {
            dsGestionarSolicitud = new GestionarSolicitudDs();
            cnBD = Motor.CrearConnection();
            dcSel = Motor.CrearCommand(cnBD);

        }

        public void Insertar(decimal CodSolicitud, decimal CodSolicitudTipo, decimal CodEmpleado, decimal NumVinculacion, DateTime FechaHoraSolicitud, string Usuario, string PathBlob, decimal CodSolicitudEstado)
        {


            // The file is read before any database work, so a missing PathBlob throws here and no
            // row is inserted.
            FileStream fs = new FileStream(PathBlob, FileMode.Open, FileAccess.Read);
            // This int length sizes both the buffer and the SolicitudArchivo binary parameter.
            int flength = (int)fs.Length;
            byte[] archivo = new byte[flength];
            fs.Read(archivo, 0, flength);

            fs.Close();
            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand cm = Motor.CrearCommand(cn))
            {
                // An empty file gives flength 0, and the method then returns without inserting
                // anything.
                if (flength > 0)
                {
                    // Parameters are created by name; values are assigned below by the same names,
                    // so their order there does not matter.
                    cm.CommandText = "INSERT INTO SOLICITUD_TH (CODSOLICITUD, CODSOLICITUDTIPO, CODEMPLEADO, NUMVINCULACION, FECHAHORASOLICITUD,USUARIO,FECHAHORAASIGNACION,SOLICITUDARCHIVO,CODSOLICITUDESTADO) " +
                    "VALUES (" +
                    Motor.CrearParam(cm, "CodSolicitud") + "," + Motor.CrearParam(cm, "CodSolicitudTipo") + "," + Motor.CrearParam(cm, "CodEmpleado") + "," + Motor.CrearParam(cm, "NumVinculacion") + "," + Motor.CrearParam(cm, "FechaHoraSolicitud", DbType.Date, 0) + "," + Motor.CrearParam(cm, "Usuario") + "," + Motor.CrearParam(cm, "FechaHoraAsignacion", DbType.Date, 0) + "," + Motor.CrearParam(cm, "SolicitudArchivo", DbType.Binary, flength) + "," + Motor.CrearParam(cm, "CodSolicitudEstado") + ")";

                    Motor.ValorParam(cm, "CodSolicitud", CodSolicitud);
                    Motor.ValorParam(cm, "CodSolicitudTipo", CodSolicitudTipo);
                    Motor.ValorParam(cm, "CodEmpleado", CodEmpleado);
                    Motor.ValorParam(cm, "NumVinculacion", NumVinculacion);
                    Motor.ValorParam(cm, "FechaHoraSolicitud", FechaHoraSolicitud);
                    Motor.ValorParam(cm, "Usuario", Usuario);
                    // The assignment time gets the same value as the request time.
                    Motor.ValorParam(cm, "FechaHoraAsignacion", FechaHoraSolicitud);
                    Motor.ValorParam(cm, "CodSolicitudEstado", CodSolicitudEstado);
                    Motor.ValorParam(cm, "SolicitudArchivo", archivo);
                    //// Insersión de datos
                    Motor.EjecutarNoQuery(cm);
                }
            }
        }

        /// <summary>
        /// Returns the employee's link number, only for links with at least one VinculacionDet_tpp
        /// row; the cast to decimal requires LeerEscalar to return a boxed decimal.
        /// </summary>
        public decimal ObtenerNumVinculacion(decimal CodEmpleado)
        {
            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                cm.CommandText = "Select NumVinculacion from Vinculacion_Tpp v " +
                                 " where v.CodEmpleado = " + Motor.CrearParam(cm, "CodEmpleado", CodEmpleado) +
                                 " And exists (Select * from VinculacionDet_tpp vd where vd.NumVinculacion = v.NumVinculacion )";
                return (decimal)(Motor.LeerEscalar(cm, 0m));
            }
        }

        public string SoliciudEstadoRol(decimal CodSolicitudEstado)
        {
            using (IDbConnection cn  = Motor.CrearConnection())
            using (IDbCommand cm = Motor.CrearCommand(cn))
            {
                cm.CommandText = "Select Rol from SolicitudEstado_TH where CodSolicitudEstado = " + Motor.CrearParam(cm, "CodSolicitudEstado", CodSolicitudEstado);
                return (string)Motor.LeerEscalar(cm, "");
            }
        }

        public string UsuarioMenorCarga(string Rol, string UsuarioDefault)
        {
            using (IDbConnection cn  = Motor.CrearConnection())
            using (IDbCommand cm = Motor.CrearCommand(cn))
            {
                // Chooses among available users of the role, ordered descending by the
                // owner-qualified CargaTrabajo_HG function; UsuarioDefault is passed to
                // LeerEscalar.
                cm.CommandText = "Select Usuario  from DisponibilidadUsuario_TFD where Disponible ='S' and Rol=" + Motor.CrearParam(cm, "Rol", Rol) + " order by " + Motor.Sql.Owner() + "CargaTrabajo_HG(Usuario) desc";
                return (string)Motor.LeerEscalar(cm, UsuarioDefault);
            }
        }

        public void CargarDatos(decimal CodSolicitud, decimal CodSolicitudTipo, decimal CodEmpleado)
        {
            string Condicion = "";
            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                cm.CommandText = " select sl.codsolicitud,sl.CodSolicitudTipo,st.solicitudtipo,sl.fechahorasolicitud, se.solicitudestado, sl.Observaciones " +
                               " from Solicitud_th sl, solicitudtipo_th st, solicitudestado_th se, empleado_vipp em " +
                               " where sl.codEmpleado = em.CodEmpleado and se.codsolicitudestado = sl.Codsolicitudestado and st.codsolicitudtipo = sl.codsolicitudtipo " +
                               " and sl.CodEmpleado = " + Motor.CrearParam(cm, "CodEmpleado", CodEmpleado);
                // Together with the next two lines, the type filter is added whenever
                // CodSolicitudTipo is non-zero, and zero means no filter for either code. Example:
                // CodSolicitud 0 and CodSolicitudTipo 3 filter by employee and type 3 only.
                if (CodSolicitud != 0) Condicion = " And sl.CodSolicitud = " + Motor.CrearParam(cm, "CodSolicitud", CodSolicitud);
                if (CodSolicitud != 0 && CodSolicitudTipo != 0) Condicion = Condicion + " And sl.CodSolicitudTipo = " + Motor.CrearParam(cm, "CodSolicitudTipo", CodSolicitudTipo);
                if (CodSolicitud == 0 && CodSolicitudTipo != 0) Condicion = Condicion + " And sl.CodSolicitudTipo = " + Motor.CrearParam(cm, "CodSolicitudTipo", CodSolicitudTipo);
                if (Condicion != "") cm.CommandText = cm.CommandText + Condicion;
                cm.CommandText = cm.CommandText + " order by sl.CodSolicitud asc";
                Motor.CargarDatos(DataSourceGestionar, cm);
            }
        }

        public DataTable DataSourceGestionar
        {
            get
            {
                return dsGestionarSolicitud.Tables["GestionarSolicitud"];
            }
        }

        public decimal ObtenerEstadoInicial(decimal CodSolicitudTipo)
        {
            using (IDbCommand cm = Motor.CrearCommand(cnBD))
            {
                cm.CommandText = "select CodSolicitudEstado  from SolicitudEstado_Th  where codsolicitudtipo = " + Motor.CrearParam(cm, "CodSolicitudTipo", CodSolicitudTipo) +
               " and inicia ='S'";
                // Going through ToString and decimal.Parse accepts both integer and decimal
                // scalars, including the int 1 passed to LeerEscalar.
                return decimal.Parse((Motor.LeerEscalar(cm, 1)).ToString());
            }
        }

    }
}
