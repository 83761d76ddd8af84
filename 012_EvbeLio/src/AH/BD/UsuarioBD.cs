using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.AH.BD
{
    /// <summary>
    /// BD de Usuario_TH para el ingreso (IngresarUC): datos del usuario, clave, estado, contador de intentos fallidos,
    /// ultimo acceso y usuarios LDAP. El usuario se compara en mayusculas, como en SeguridadBD.
    /// </summary>
    public class UsuarioBD : BaseBD
    {
        private UsuarioDs dsUsuario;

        public UsuarioBD(Motor MotorBD) : base(MotorBD)
        {
            dsUsuario = new UsuarioDs();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                dsUsuario.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Filas de Usuario_TH cargadas por Seleccionar.
        /// </summary>
        public DataTable DataSource
        {
            get { return dsUsuario.Usuario_TH; }
        }

        private string CondicionUsuario(IDbCommand dc, string Usuario)
        {
            return " Where " + Motor.Sql.Upper("Usuario") + "=" + Motor.CrearParam(dc, "Usuario", Usuario.ToUpper());
        }

        private void Ejecutar(string Actualizacion, string Usuario, params object[] NombresValores)
        {
            IDbCommand dc = Motor.CrearCommand(Motor.CrearConnection());
            string sSet = "";
            for (int i = 0; i < NombresValores.Length; i += 2)
                sSet += (sSet == "" ? "" : ", ") + NombresValores[i] + "=" + Motor.CrearParam(dc, (string)NombresValores[i], NombresValores[i + 1]);
            dc.CommandText = Actualizacion + sSet + CondicionUsuario(dc, Usuario);
            Motor.EjecutarNoQuery(dc);
        }

        public void Seleccionar(string Usuario)
        {
            IDbCommand dc = Motor.CrearCommand(Motor.CrearConnection());
            dc.CommandText = "Select * From Usuario_TH" + CondicionUsuario(dc, Usuario);
            Motor.CargarDatos(dsUsuario.Usuario_TH, dc);
        }

        /// <summary>
        /// Lee cambiar clave, fecha de cambio de clave, ultimo acceso, estado y contador de intentos fallidos.
        /// Sin fila, o con valor nulo, cada dato deja el valor que trae.
        /// </summary>
        public void DatosUsuario(string Usuario, ref string Cambiar, ref object FechaCambioClave, ref object UltimoAcceso, ref string Estado, ref decimal Contador)
        {
            IDbCommand dc = Motor.CrearCommand(Motor.CrearConnection());
            dc.CommandText = "Select Cambiar, FechaCambioClave, FechaUltimoAcceso, Estado, Contador From Usuario_TH" + CondicionUsuario(dc, Usuario);
            DataTable Tabla = Motor.CargarDatos(dc);
            if (Tabla.Rows.Count == 0)
                return;
            DataRow Fila = Tabla.Rows[0];
            if (Fila["Cambiar"] != DBNull.Value) Cambiar = Fila["Cambiar"].ToString();
            FechaCambioClave = Fila["FechaCambioClave"];
            UltimoAcceso = Fila["FechaUltimoAcceso"];
            if (Fila["Estado"] != DBNull.Value) Estado = Fila["Estado"].ToString();
            if (Fila["Contador"] != DBNull.Value) Contador = Convert.ToDecimal(Fila["Contador"]);
        }

        /// <summary>
        /// Un usuario sin estado queda activo ('A') antes de validar su ingreso.
        /// </summary>
        public void ActualizarEstado(string Usuario)
        {
            IDbCommand dc = Motor.CrearCommand(Motor.CrearConnection());
            dc.CommandText = "Update Usuario_TH Set Estado='A'" + CondicionUsuario(dc, Usuario) + " And Estado Is Null";
            Motor.EjecutarNoQuery(dc);
        }

        public void ActualizarEstadoUsuario(string Usuario, string Estado)
        {
            Ejecutar("Update Usuario_TH Set ", Usuario, "Estado", Estado);
        }

        public void ActualizarContador(string Usuario, int Contador)
        {
            Ejecutar("Update Usuario_TH Set ", Usuario, "Contador", Contador);
        }

        /// <summary>
        /// Fecha en el formato corto de la cultura de la peticion (Global.Application_BeginRequest).
        /// </summary>
        public void ActualizarFechaUltimoAcceso(string Usuario, string Fecha)
        {
            Ejecutar("Update Usuario_TH Set ", Usuario, "FechaUltimoAcceso", DateTime.Parse(Fecha));
        }

        public void ActualizarClave(string Usuario, string Clave, string Cambiar, DateTime FechaCambioClave)
        {
            Ejecutar("Update Usuario_TH Set ", Usuario, "Clave", Clave, "Cambiar", Cambiar, "FechaCambioClave", FechaCambioClave);
        }

        /// <summary>
        /// Tras cambiar la clave el usuario ya no debe cambiarla.
        /// </summary>
        public void ActualizarEstadoCambioClave(string Usuario)
        {
            Ejecutar("Update Usuario_TH Set ", Usuario, "Cambiar", "N");
        }

        /// <summary>
        /// Crea el usuario que se autentico por LDAP; su usuario LDAP es el mismo usuario.
        /// </summary>
        public void InsertarUsuarioLdap(string Usuario, string DescripcionUsuario, string Clave, string Inactivo, string Cambiar, string Estado)
        {
            IDbCommand dc = Motor.CrearCommand(Motor.CrearConnection());
            dc.CommandText = "Insert Into Usuario_TH(Usuario,DescripcionUsuario,Clave,Inactivo,Cambiar,Estado,UsuarioLdap) Values(" +
                             Motor.CrearParam(dc, "Usuario", Usuario) + "," +
                             Motor.CrearParam(dc, "DescripcionUsuario", DescripcionUsuario) + "," +
                             Motor.CrearParam(dc, "Clave", Clave) + "," +
                             Motor.CrearParam(dc, "Inactivo", Inactivo) + "," +
                             Motor.CrearParam(dc, "Cambiar", Cambiar) + "," +
                             Motor.CrearParam(dc, "Estado", Estado) + "," +
                             Motor.CrearParam(dc, "UsuarioLdap", Usuario) + ")";
            Motor.EjecutarNoQuery(dc);
        }

        /// <summary>
        /// Un usuario LDAP que ya existe queda activo.
        /// </summary>
        public void ActualizarActivoLdap(string Usuario)
        {
            Ejecutar("Update Usuario_TH Set ", Usuario, "Inactivo", "N");
        }
    }
}
