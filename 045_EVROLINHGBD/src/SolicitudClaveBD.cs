/*
 * Stores and reads password-recovery requests in SOLICITUDRECUPERARCLAVE_TH, keyed by a token. The
 * constructor prepares one connection, command and adapter for the instance. The command selects a
 * request by CodToken, and the Seleccionar overloads fill the typed dataset with it.
 * DataSourceSolicitud then exposes the first loaded row. Insertar and ActualizarEstadoSolicitud
 * reload the row after writing, and ActualizarEstadoSolicitud also loads it before, so the audit
 * trail through Motor.Auditoria gets JSON of the table. Insertar gives each request the next
 * sequence number under a static lock. ActualizarContrasenaEmpleado writes the employee's new
 * password with no audit entry.
 */
using Proveedores = EVROLIN.HG.BD;
using log4net.Config;
using System;
using System.Data;
using System.Linq;

namespace EVROLIN.HG.BD
{
    public class SolicitudClaveBD : BaseBD
    {
        /// <summary>
        /// Created once in the constructor and reused by every Seleccionar call. The CodToken
        /// parameter exists once; each call only changes its value.
        /// </summary>
        private System.Data.IDbConnection cnBD;
        private System.Data.IDbCommand dcSel;
        private System.Data.IDbDataAdapter daSolicitud;
        /// <summary>
        /// Static, so every instance in the process serializes the read-MAX-then-insert steps of
        /// Insertar.
        /// </summary>
        private static readonly object bloqueoSecuencia = new object();

        public SolicitudRecuperarClaveDs dsSolicitudRecuperarClave;

        public SolicitudClaveBD(Motor MotorBD) :base(MotorBD)
        {
            this.dsSolicitudRecuperarClave = new SolicitudRecuperarClaveDs();
            this.cnBD = this.Motor.CrearConnection();
            this.dcSel = this.Motor.CrearCommand(cnBD);
            this.daSolicitud = this.Motor.CrearDataAdapter(this.dcSel);
            this.dcSel.CommandText = @"SELECT 
                                    SECUENCIA,
                                    CODTOKEN ,
                                    CODEMPLEADO , 
                                    FECHAINI ,
                                    FECHAFIN ,
                                    ACTIVO ,
                                    TIPOPROCESO
                                    FROM 
                                    SOLICITUDRECUPERARCLAVE_TH 
                                    WHERE 
                                    CODTOKEN = " + this.Motor.CrearParam(dcSel, "CodToken");
        }

        public SolicitudRecuperarClaveDs.SOLICITUDRECUPERARCLAVE_THRow DataSourceSolicitud 
        { 
            // First row of the loaded table, or null when nothing has been loaded.
            get { return dsSolicitudRecuperarClave.SOLICITUDRECUPERARCLAVE_TH.FirstOrDefault(); } 
        }

        /// <summary>
        /// Loads the request for the token and records a select ("S") audit entry with the table
        /// serialized as JSON.
        /// </summary>
        public void Seleccionar(string Token)
        {
            this.Motor.ValorParam(this.dcSel, "CodToken", Token);
            this.Motor.CargarDatos(this.dsSolicitudRecuperarClave, this.daSolicitud, "SOLICITUDRECUPERARCLAVE_TH");
            var json = this.Motor.Auditoria.SerializarJson(this.dsSolicitudRecuperarClave.Tables["SOLICITUDRECUPERARCLAVE_TH"]);
            this.Motor.Auditoria.Pista("HG", "SolicitudClave", "S", json);
        }

        /// <summary>
        /// Loads without auditing. Under SqlClient with an active Motor transaction it loads
        /// nothing, so the dataset keeps its previous contents.
        /// </summary>
        public void Seleccionar(string Token, bool auditoriaConsulta)
        {
            if (this.Motor.Certificado.ProveedorBD != Proveedores.EnumProveedorBD.SqlClient ||
                (this.Motor.Certificado.ProveedorBD == Proveedores.EnumProveedorBD.SqlClient && this.Motor.TransaccionActiva == false))
            {
                this.Motor.ValorParam(this.dcSel, "CodToken", Token);
                this.Motor.CargarDatos(this.dsSolicitudRecuperarClave, this.daSolicitud, "SOLICITUDRECUPERARCLAVE_TH");
            }
        }

        /// <summary>
        /// Highest SECUENCIA in the table, read with 0 as LeerEscalar's default value.
        /// </summary>
        public decimal ObtenerUltimaSecuencia()
        {
            System.Data.IDbConnection cnn; System.Data.IDbCommand cmd;
            using (cnn = this.Motor.CrearConnection())
            {
                using (cmd = this.Motor.CrearCommand(cnn))
                {
                    cmd.CommandText = "SELECT MAX(SECUENCIA) FROM SOLICITUDRECUPERARCLAVE_TH";
                    return Convert.ToDecimal(this.Motor.LeerEscalar(cmd, 0));

                }
            }
        }

        public void Insertar(string CodToken, decimal CodEmpleado, System.DateTime FechaIni,
                        System.DateTime FechaFin, string Activo, string TipoProceso)
        {
            System.Data.IDbConnection cnn; System.Data.IDbCommand cmd;
            // The lock spans reading the maximum and running the insert, so two threads cannot
            // compute the same next sequence. For example, with MAX = 41 one thread inserts 42
            // before the other reads 42 and inserts 43.
            lock (bloqueoSecuencia)
            using (cnn = this.Motor.CrearConnection())
            {
                using (cmd = this.Motor.CrearCommand(cnn))
                {


                    decimal NuevaSecuencia = this.ObtenerUltimaSecuencia() + 1;
                   
                    cmd.CommandText = "INSERT INTO SOLICITUDRECUPERARCLAVE_TH (SECUENCIA, CODTOKEN, CODEMPLEADO, FECHAINI, FECHAFIN," +
                                                                                "ACTIVO, TIPOPROCESO) " +
                                                 "VALUES (" + this.Motor.CrearParam(cmd, "Secuencia") + "," + this.Motor.CrearParam(cmd, "CodToken") + "," +
                                                               this.Motor.CrearParam(cmd, "CodEmpleado") +
                                                              "," + this.Motor.CrearParam(cmd, "FechaIni") +
                                                              "," + this.Motor.CrearParam(cmd, "FechaFin") +
                                                              "," + this.Motor.CrearParam(cmd, "Activo") +
                                                              "," + this.Motor.CrearParam(cmd, "TipoProceso") + ")";

                    //-Asignar valores a los parametros
                    this.Motor.ValorParam(cmd, "Secuencia", NuevaSecuencia);
                    this.Motor.ValorParam(cmd, "CodToken", CodToken);
                    this.Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado);
                    this.Motor.ValorParam(cmd, "FechaIni", FechaIni);
                    this.Motor.ValorParam(cmd, "FechaFin", FechaFin);
                    this.Motor.ValorParam(cmd, "Activo", Activo);
                    this.Motor.ValorParam(cmd, "TipoProceso", TipoProceso);
                    this.Motor.EjecutarNoQuery(cmd);
                    // The reload feeds the insert ("I") audit entry, recorded with the employee
                    // code, with the row as stored.
                    this.Seleccionar(CodToken, true);
                    var json = this.Motor.Auditoria.SerializarJson(this.dsSolicitudRecuperarClave.Tables["SOLICITUDRECUPERARCLAVE_TH"]);
                    this.Motor.Auditoria.Pista(CodEmpleado, "HG", "SolicitudClave", "I", json);
                    
                }
            }
        }

        /// <summary>
        /// Writes Clave into EMPLEADO_TPP exactly as received. Any encoding or hashing must be
        /// applied by the caller beforehand.
        /// </summary>
        public void ActualizarContrasenaEmpleado(decimal CodEmpleado, string Clave)
        {
            System.Data.IDbConnection cnn; System.Data.IDbCommand cmd;
            using (cnn = this.Motor.CrearConnection())
            {
                using (cmd = this.Motor.CrearCommand(cnn))
                {
                    
                    cmd.CommandText = "UPDATE EMPLEADO_TPP SET CLAVE=" + this.Motor.CrearParam(cmd, "Clave") 
                                                                + " WHERE CODEMPLEADO=" + this.Motor.CrearParam(cmd, "CodEmpleado");
                    //-Asignar valores a los parametros
                    this.Motor.ValorParam(cmd, "Clave", Clave);
                    this.Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado);
                    this.Motor.EjecutarNoQuery(cmd);
                    
                }
            }
        }

        /// <summary>
        /// Changes ACTIVO only for the row matching both sequence and token.
        /// </summary>
        public void ActualizarEstadoSolicitud(decimal Secuencia, string CodToken,string Activo)
        {
            System.Data.IDbConnection cnn; System.Data.IDbCommand cmd;
            using (cnn = this.Motor.CrearConnection())
            {
                using (cmd = this.Motor.CrearCommand(cnn))
                {
                    // The row is loaded before and after the update, so the audit entry ("U")
                    // carries the old and new states. Pista receives the after-image first, then
                    // the before-image.
                    this.Seleccionar(CodToken, true);
                    var jsonAntes = this.Motor.Auditoria.SerializarJson(this.dsSolicitudRecuperarClave.Tables["SOLICITUDRECUPERARCLAVE_TH"]);
                    cmd.CommandText = "UPDATE SOLICITUDRECUPERARCLAVE_TH SET ACTIVO=" + this.Motor.CrearParam(cmd, "Activo") + 
                                                                    " WHERE SECUENCIA=" + this.Motor.CrearParam(cmd, "Secuencia") + 
                                                                    " AND CODTOKEN = " + this.Motor.CrearParam(cmd, "CodToken");
                    //-Asignar valores a los parametros
                    this.Motor.ValorParam(cmd, "Activo", Activo);
                    this.Motor.ValorParam(cmd, "Secuencia", Secuencia);
                    this.Motor.ValorParam(cmd, "CodToken", CodToken);
                    this.Motor.EjecutarNoQuery(cmd);
                    this.Seleccionar(CodToken, true);
                    var jsonDespues = this.Motor.Auditoria.SerializarJson(this.dsSolicitudRecuperarClave.Tables["SOLICITUDRECUPERARCLAVE_TH"]);
                    this.Motor.Auditoria.Pista("HG", "SolicitudClave", "U", jsonDespues, jsonAntes);

                }
            }
        }

    }
}
