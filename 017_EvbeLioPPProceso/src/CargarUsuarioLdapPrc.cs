/*
 * Creates and updates user accounts by calling the stored procedures crear_nuevo_usuario and
 * actualizar_usuario on a separate Oracle database, and stores the returned account identifier on
 * an employee row. Each procedure call builds its connection string through CadenaConexionLDAP,
 * opens its own OracleConnection, runs an anonymous PL/SQL block whose last arguments are output
 * bind parameters, closes the connection, writes an audit trail entry and returns an output value.
 * ActualizaIdLdap does not use that connection and runs its update through the Motor's own
 * database.
 */
using EvbeLio.PP.BD;
using EVROLIN.HG.BD;
using System.Configuration;
using System.Data;
using EvbeLio.PP.Modelo;
using System.Data.OracleClient;

namespace EvbeLio.PP.Proceso
{
    public class CargarUsuarioLdapPrc : EVROLIN.HG.Proceso.BasePrc
    {

        private AppSettingsReader configurationAppSettings;

        public CargarUsuarioLdapPrc(Motor MotorPrc): base(MotorPrc)
        {
            configurationAppSettings = new AppSettingsReader();
        }

        /// <summary>
        /// Builds the connection string for the second database from stored credentials.
        /// VinculacionBD supplies the server string, user, password and integer codes for provider
        /// and database type. The Entidad and Maquina of the current Motor certificate are reused.
        /// </summary>
        private string CadenaConexionLDAP()
        {
            using (VinculacionBD VINBD = new VinculacionBD(this.Motor))
            {
                UsuarioLdap_MPP UsuLdap = VINBD.ObtenerCredencialesLdap();

                string cadena_conexion = UsuLdap.CadenaConexionLDAP;
                string usuario = UsuLdap.UsuarioBDLDAP;
                string clave = UsuLdap.ClaveBDLDAP;
                // The integers are cast straight to EnumProveedorBD and EnumTipoBD, and a C# enum
                // cast accepts a number that has no matching member without throwing.
                int tipo = UsuLdap.TipoBDLDAP;
                int proveedor = UsuLdap.ProveedorBDLDAP;

                Certificado cert_act = new Certificado(usuario, clave, cadena_conexion, (EnumProveedorBD)(proveedor), (EnumTipoBD)(tipo), Motor.Certificado.Entidad, Motor.Certificado.Maquina,"","", 1);
                return cert_act.CadenaConexion;
            }
        }

        public string NuevoUsuarioLDAP(object Nombre1, object Nombre2, object Apellido1, object Apellido2, string Secretaria, object Cargo,  object Sexo, object Role, object NumDocumento, object LugarTrabajo, object TipoDocumento)
        {
            // The audit text is built before any connection is opened. A null object argument
            // therefore fails here on ToString, before the database is touched.
            string confirmacion = "p_p_nombre=" + Nombre1.ToString() + " p_s_nombre=" + Nombre2.ToString() + " p_p_apellido=" + Apellido1.ToString() + " p_s_apellido=" + Apellido2.ToString() + " p_secretaria=" + Secretaria.ToString()  +" p_cargo=" + Cargo.ToString() + "\tp_genero=" + Sexo.ToString() + " p_role=" + Role.ToString() + "\tp_cedula=" + NumDocumento.ToString() + " p_cod_divipola=" + LugarTrabajo.ToString() + "\tp_tipo_cedula=" + TipoDocumento.ToString();
            OracleConnection con = new OracleConnection(CadenaConexionLDAP());
            con.Open();
            OracleCommand cmd = con.CreateCommand();
            cmd.CommandType = CommandType.Text;
            // Input values are written into the block in the procedure's positional order. The two
            // trailing placeholders, :p_userid and :p_contrasena, are bound by name to the output
            // parameters added below.
            cmd.CommandText = "BEGIN  crear_nuevo_usuario(" + this.Motor.Sql.Cadena(Nombre1.ToString()) + "," +
                this.Motor.Sql.Cadena(Nombre2.ToString()) + "," +  this.Motor.Sql.Cadena(Apellido1.ToString()) + "," + this.Motor.Sql.Cadena(Apellido2.ToString()) + "," + this.Motor.Sql.Cadena(Secretaria.ToString()) + "," + this.Motor.Sql.Cadena(Cargo.ToString()) + "," + 
                this.Motor.Sql.Cadena(Sexo.ToString()) + "," + this.Motor.Sql.Cadena(Role.ToString()) + "," + this.Motor.Sql.Cadena(NumDocumento.ToString()) + "," + this.Motor.Sql.Cadena(LugarTrabajo.ToString()) + "," +
                this.Motor.Sql.Cadena(TipoDocumento.ToString())+",:p_userid,:p_contrasena); END;";

            // Output VarChar parameters need a buffer size. It is set to 100 for the user id and
            // 255 for the password below.
            OracleParameter p_userid = new OracleParameter("p_userid", OracleType.VarChar, 100);
            p_userid.Size = 100;
            p_userid.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(p_userid);

            OracleParameter p_contrasena = new OracleParameter("p_contrasena", OracleType.VarChar, 255);
            p_contrasena.Size = 255;
            p_contrasena.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(p_contrasena);
            // The output parameter values are only filled once ExecuteNonQuery has returned.
            cmd.ExecuteNonQuery();
            con.Close();
            // The audit entry is reached only when the procedure call did not throw, so failed
            // creations are not audited here.
            this.Motor.Auditoria.Pista("PP", "CreacionUsuarioLDAP", "I", confirmacion);
            // Returns the user id produced by the procedure.
            return p_userid.Value.ToString();
        }

        /// <summary>
        /// Same connection and call pattern as NuevoUsuarioLDAP, calling actualizar_usuario
        /// instead. The decimal Operacion is turned into text and passed as a string argument.
        /// </summary>
        public string ActualizaUsuarioLDAP(string Id, object Cargo, object Role, object LugarTrabajo, string TipoDocumento, decimal Operacion)
        {
            string confirmacion = "p_userid=" + Id.ToString() + " p_cargo=" + Cargo.ToString() + " p_role=" + Role.ToString() + " p_cod_divipola=" + LugarTrabajo.ToString() + " p_tipo_cedula=" + TipoDocumento.ToString() + " Operacion=" + Operacion.ToString();
            OracleConnection con = new OracleConnection(CadenaConexionLDAP());
            con.Open();
            OracleCommand cmd = con.CreateCommand();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "BEGIN  actualizar_usuario(" + this.Motor.Sql.Cadena(Id.ToString()) + "," +
                 this.Motor.Sql.Cadena(Cargo.ToString()) + "," + this.Motor.Sql.Cadena(Role.ToString()) + "," + this.Motor.Sql.Cadena(LugarTrabajo.ToString()) + "," +
                this.Motor.Sql.Cadena(TipoDocumento.ToString()) + "," + this.Motor.Sql.Cadena(Operacion.ToString()) + ",:p_confirmacion); END;";

            // Holds the procedure's confirmation message, which becomes the return value.
            OracleParameter p_confirmacion = new OracleParameter("p_confirmacion", OracleType.VarChar, 255);
            p_confirmacion.Size = 255;
            p_confirmacion.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(p_confirmacion);            
            cmd.ExecuteNonQuery();
            con.Close();
            this.Motor.Auditoria.Pista("PP", "CreacionUsuarioLDAP", "I", confirmacion);
            return p_confirmacion.Value.ToString();
        }

        /// <summary>
        /// Saves the account identifier in Empleado_TPP for the employee through the Motor
        /// connection. The employee code is formatted with Sql.Numero and the id with Sql.Cadena.
        /// </summary>
        public void ActualizaIdLdap(string IdLdap, string CodEmpleado)
        {           
                string sqlAct = "Update Empleado_TPP set UsuarioLdap=" + this.Motor.Sql.Cadena(IdLdap) + " Where CodEmpleado=" + this.Motor.Sql.Numero(CodEmpleado);
                this.Motor.EjecutarNoQuery(sqlAct);            
        }
    }
}
