/*
 * Manages external users who act for an employee or pensioner: it registers them with a generated
 * password, resets that password, links a user to an employee code for an access reason, and
 * validates logins. A configuration value read once in the constructor chooses between employee
 * and pensioner mode. That choice is stored in _tipoEntidad and _nombreEtiqueta and steers
 * employee lookups and inserts as well as the wording of error messages. All storage goes through
 * one UsuarioExternoBD created with the shared Motor and released in Dispose. Validation failures
 * are thrown as ApplicationException with user-facing messages.
 */
using System;
using System.Collections.Generic;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.HG.Modelo;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;

namespace EVROLIN.HG.Proceso
{
    public class UsuarioExternoPrc : BasePrc
    {
        private UsuarioExternoBD _usuarioExternoBD;

        /// <summary>
        /// Set only by CargarEntidadEtiqueta. Pensionado routes selection, insertion and lookup to
        /// the pensioner data methods, and Empleado routes them to the employee ones.
        /// </summary>
        private EnumTipoEntidadUsuarioExterno _tipoEntidad;

        /// <summary>
        /// Holds "pensionado" or "empleado", which is inserted into error messages so they name the
        /// configured kind of entity.
        /// </summary>
        private string _nombreEtiqueta;

        public UsuarioExternoPrc(Motor MotorBD) : base(MotorBD)
        {
            _usuarioExternoBD = new UsuarioExternoBD(Motor);
            // Must run here, before any method reads _tipoEntidad or _nombreEtiqueta.
            CargarEntidadEtiqueta();
        }

        /// <summary>
        /// The data object is disposed only on the disposing path, but its reference is cleared in
        /// both cases before the base class finishes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _usuarioExternoBD.Dispose();
            }
            _usuarioExternoBD = null;
            base.Dispose(disposing);
        }

        public UsuarioExterno_MH Seleccionar(decimal codTipoDocumento, string numeroDocumento)
        {
            UsuarioExterno_MH usuarioExterno = _usuarioExternoBD.Seleccionar(codTipoDocumento, numeroDocumento);
            return usuarioExterno; 
        }

        /// <summary>
        /// Looks up by document number alone, ignoring document type. Insertar relies on this for
        /// its duplicate check, so the same number under a different type still counts as taken.
        /// </summary>
        public UsuarioExterno_MH Seleccionar(string numeroDocumento)
        {
            UsuarioExterno_MH usuarioExterno = _usuarioExternoBD.Seleccionar(numeroDocumento);
            return usuarioExterno;
        }

        /// <summary>
        /// Returns the link between a user and an employee code for one access reason; callers
        /// treat null as "not linked".
        /// </summary>
        public UsuarioExternoEmpleado_MH SeleccionarEmpleado(decimal codTipoDocumento, string numeroDocumento, decimal codEmpleado, decimal codMotivoAcceso)
        {
            return (_tipoEntidad == EnumTipoEntidadUsuarioExterno.Pensionado) ? 
                _usuarioExternoBD.SeleccionarPensionado(codTipoDocumento, numeroDocumento, codEmpleado, codMotivoAcceso) :
                _usuarioExternoBD.SeleccionarEmpleado(codTipoDocumento, numeroDocumento, codEmpleado, codMotivoAcceso);
        }

        public List<UsuarioExternoAcceso_MH> SeleccionarAccesos(decimal codMotivoAcceso)
        {
            List<UsuarioExternoAcceso_MH> accesos = _usuarioExternoBD.SeleccionarAccesos(codMotivoAcceso);
            return accesos;
        }

        public string Insertar(UsuarioExternoViewModel usuarioExterno)
        {
            // Dots and commas are turned into hyphens before the numeric test, so "1.234" is
            // tested as "1-234".
            if (!Validar.EsNumero(usuarioExterno.NumeroDocumento.Replace(".", "-").Replace(",", "-")))
                throw new ApplicationException("El número de documento no puede llevar puntos o caracteres especiales.");

            if (!Validar.EsEmail(usuarioExterno.Email))
                throw new ApplicationException("El correo no es válido.");

            // Rejects registration if any user already has this document number.
            UsuarioExterno_MH user = Seleccionar(usuarioExterno.NumeroDocumento);
            if (user != null)
                throw new ApplicationException("Ya existe un usuario con identificación " + usuarioExterno.NumeroDocumento + ".");

            UsuarioExterno_MH u = new UsuarioExterno_MH();
            u.CODTIPODOCUMENTO = usuarioExterno.CodTipoDocumento;
            u.NUMERODOCUMENTO = usuarioExterno.NumeroDocumento;
            u.NOMBRE1 = usuarioExterno.Nombre1;
            u.NOMBRE2 = usuarioExterno.Nombre2;
            u.APELLIDO1 = usuarioExterno.Apellido1;
            u.APELLIDO2 = usuarioExterno.Apellido2;
            u.CELULAR = usuarioExterno.Celular;
            u.EMAIL = usuarioExterno.Email;
            u.DIRECCION = usuarioExterno.Direccion;
            // New users start active.
            u.ACTIVO = "S";
            u.NUMERODOCUMENTOAFP = usuarioExterno.NumeroDocumentoAFP;
            // GeneratePassword(12, 4) yields a 12-character password with at least 4
            // non-alphanumeric characters. Only the encrypted form is stored, and the plain text
            // is returned so the caller can deliver it.
            string claveGenerada = System.Web.Security.Membership.GeneratePassword(12, 4);
            u.CLAVE = Motor.Seguridad.Encriptar(claveGenerada);
            _usuarioExternoBD.Insertar(u);
            return claveGenerada;
        }

        /// <summary>
        /// Replaces the stored password with a freshly generated one, in the same way Insertar
        /// creates it, and returns the plain text.
        /// </summary>
        public string ActualizarClave(decimal codTipoDocumento, string numeroDocumento)
        {
            string claveGenerada = System.Web.Security.Membership.GeneratePassword(12, 4);
            string claveEncriptada = Motor.Seguridad.Encriptar(claveGenerada);
            _usuarioExternoBD.ActualizarClave(codTipoDocumento, numeroDocumento, claveEncriptada);
            return claveGenerada;
        }

        public void InsertarEmpleado(UsuarioExternoEmpleadoViewModel usuarioExternoEmpleado)
        {
            UsuarioExternoEmpleado_MH uee = SeleccionarEmpleado(
                usuarioExternoEmpleado.CodTipoDocumento, usuarioExternoEmpleado.NumeroDocumento,
                usuarioExternoEmpleado.CodEmpleado, usuarioExternoEmpleado.CodMotivoAcceso
                );
            // A user may hold only one link per employee code and access reason, which is checked
            // through the same mode-dependent lookup used for the insert below.
            if (uee != null)
                throw new ApplicationException(string.Format("Ya tiene asociado al {0} con código {1}.", _nombreEtiqueta, usuarioExternoEmpleado.CodEmpleado));

            UsuarioExternoEmpleado_MH u = new UsuarioExternoEmpleado_MH();
            u.CODTIPODOCUMENTO = usuarioExternoEmpleado.CodTipoDocumento;
            u.NUMERODOCUMENTO = usuarioExternoEmpleado.NumeroDocumento;
            u.CODTIPOUSUARIOEXTERNO = usuarioExternoEmpleado.CodTipoUsuarioExterno;
            u.CODEMPLEADO = usuarioExternoEmpleado.CodEmpleado;
            u.CODMOTIVOACCESO = usuarioExternoEmpleado.CodMotivoAcceso;
            if (_tipoEntidad == EnumTipoEntidadUsuarioExterno.Pensionado)
            {
                _usuarioExternoBD.InsertarPensionado(u);
            }
            else
            {
                _usuarioExternoBD.InsertarEmpleado(u);
            }
        }

        /// <summary>
        /// Returns false when the employee code is not found. For access reason 3, an employee with
        /// Activo "S" and RetiroConfirmado "N" must also have an affiliation confirmed by
        /// ExisteAfiliacionGalbedex, otherwise an exception is thrown. Any other reason or state
        /// passes on existence alone.
        /// </summary>
        public bool ValidarEmpleado(UsuarioExternoEmpleadoViewModel modelo)
        {
            UsuarioExternoEmpleado empleado = ObtenerEmpleado(modelo.CodEmpleado);
            if (empleado == null)
                return false;

            if (modelo.CodMotivoAcceso == 3)
            {
                if (empleado.Activo == "S" && empleado.RetiroConfirmado == "N")
                {
                    bool consultaAfiliacion = _usuarioExternoBD.ExisteAfiliacionGalbedex(modelo.CodEmpleado, null);
                    if (!consultaAfiliacion)
                        throw new ApplicationException("El " + _nombreEtiqueta + " no tiene una afiliación activa al fondo de prestaciones");
                }
            }
            return true;
        }

        /// <summary>
        /// Checks run in a fixed order: type and employee code are numeric, the user exists, the
        /// password matches, and the link exists. The method returns the linked employee code.
        /// codMotivoAcceso is not pre-checked, so a non-numeric value fails inside
        /// Convert.ToDecimal with a FormatException.
        /// </summary>
        public decimal ValidarIngreso(string codTipoDocumento, string numeroDocumento, string codEmpleado, string clave, string codMotivoAcceso)
        {
            if (!Validar.EsNumero(codTipoDocumento))
                throw new ApplicationException("El tipo de documento no es válido.");

            if (!Validar.EsNumero(codEmpleado))
                throw new ApplicationException("El código de " + _nombreEtiqueta + " no es válido.");

            UsuarioExterno_MH usuario = _usuarioExternoBD.Seleccionar(Convert.ToDecimal(codTipoDocumento), numeroDocumento);
            // An unknown user gets the same message as a wrong password.
            if (usuario == null)
                throw new ApplicationException("El usuario o clave no es válido.");

            // The password comes before the association, whose messages are only for a user with the right password
            if (Motor.Seguridad.Encriptar(clave) != usuario.CLAVE)
                throw new ApplicationException("El usuario o clave no es válido.");

            UsuarioExternoEmpleado_MH empleado = SeleccionarEmpleado(Convert.ToDecimal(codTipoDocumento), numeroDocumento,
                Convert.ToDecimal(codEmpleado), Convert.ToDecimal(codMotivoAcceso));
            if (empleado == null)
            {
                // The access reason's name is looked up only to build the error message.
                MotivoAcceso_TH motivo = CargarListaMotivoAcceso().Find(a => a.CODMOTIVOACCESO == Convert.ToDecimal(codMotivoAcceso));
                throw new ApplicationException("No tiene asociado al " + _nombreEtiqueta + " con código " + codEmpleado + " para el motivo de acceso " + motivo.MOTIVOACCESO + ".");
            }

            return empleado.CODEMPLEADO;
        }

        /// <summary>
        /// Pensioner lookup takes the code as a string, while employee lookup takes it as a
        /// decimal. motorLocal is passed through unchanged and defaults to null.
        /// </summary>
        private UsuarioExternoEmpleado ObtenerEmpleado(decimal codEmpleado, Motor motorLocal = null) {
            return (_tipoEntidad == EnumTipoEntidadUsuarioExterno.Pensionado) ?
                _usuarioExternoBD.ObtenerPensionado(codEmpleado.ToString(), motorLocal) :
                _usuarioExternoBD.ObtenerEmpleado(codEmpleado, motorLocal);
        }

        public List<Entidad_MH> CargarEntidades()
        {
            return _usuarioExternoBD.SeleccionarEntidades();
        }

        public List<Conexion_MH> CargarConexiones()
        {
            return _usuarioExternoBD.SeleccionarConexiones();
        }

        public List<MotivoAcceso_TH> CargarListaMotivoAcceso()
        {
            return _usuarioExternoBD.CargarListaMotivoAcceso();
        }

        public AFP_MH BuscarAFP(string numeroDocumento)
        {
            return _usuarioExternoBD.BuscarAFP(numeroDocumento);
        }

        private void CargarEntidadEtiqueta() {
            // Only the value "S" selects pensioner mode; any other value selects employee mode.
            bool esPensionado = Motor.LeerConfiguracion(6425, "N") == "S";
            _nombreEtiqueta = esPensionado ? "pensionado" : "empleado";
            _tipoEntidad = esPensionado ?
                EnumTipoEntidadUsuarioExterno.Pensionado :
                EnumTipoEntidadUsuarioExterno.Empleado;
        }

    }
}
