using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.Modelo.PE;
using AuxilioSolicitanteExterno_MPE = EvbeLio.PE.Modelo.AuxilioSolicitanteExterno_MPE;
using Auxilio_MPE = EvbeLio.PE.Modelo.Auxilio_MPE;
using UsuarioExterno_MPE = FendaNo.Modelo.PE.TO.UsuarioExterno_MPE_TO;
using AuxilioDocumento = EvbeLio.PE.Modelo.AuxilioDocumento;
using EnumHelper = FendaNo.Comun.Enums.Enumerador;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Resumen
    /// </summary>
    public partial class AuxiliosPrc : BasePrc
    {
        #region Métodos

        /// <summary>
        /// Obtiene la información del solicitante
        /// </summary>
        /// <param name="usuarioExterno">Información del solicitante</param>
        /// <returns></returns>
        private AuxilioSolicitanteExterno_MPE CargarSolicitante(UsuarioExterno_M usuarioExterno)
        {
            if (usuarioExterno == null)
                throw new ApplicationException("No se encontro información personal necesaria para iniciar un proceso de prestación");

            UsuarioExterno_MPE consulta = _auxiliosBD.ObtenerUsuarioExterno(usuarioExterno.UsuarioExterno.CODTIPODOCUMENTO, usuarioExterno.UsuarioExterno.NUMERODOCUMENTO);

            // Only the exact value "N" blocks the user. Any other value, including null, is let
            // through.
            if (consulta.ACTIVO == "N")
                throw new ApplicationException("Usuario no esta activo");

            // Names are passed through FormatoTexto, and TELEFONO is filled from the mobile
            // number.
            AuxilioSolicitanteExterno_MPE afiliado = new AuxilioSolicitanteExterno_MPE()
            {
                APELLIDO1 = FormatoTexto_M.FormatoTexto(consulta.APELLIDO1), APELLIDO2 = FormatoTexto_M.FormatoTexto(consulta.APELLIDO2), NOMBRE1 = FormatoTexto_M.FormatoTexto(consulta.NOMBRE1),
                NOMBRE2 = FormatoTexto_M.FormatoTexto(consulta.NOMBRE2), CODTIPODOCUMENTO = consulta.CODTIPODOCUMENTO, NUMDOCUMENTO = consulta.NUMERODOCUMENTO,
                DIRECCION = consulta.DIRECCION, EMAIL = consulta.EMAIL, TELEFONO = consulta.CELULAR
            };

            return afiliado;
        }

        /// <summary>
        /// Cargar prestacion proceso
        /// </summary>
        /// <param name="codProcesoPasoNuevo"></param>
        /// <param name="codEstadoPrestacionNuevo"></param>
        /// <param name="codEstadoPaso"></param>
        /// <returns></returns>
        public ProcesoPrestacionAuxilio_MPE CargarProcesoPrestacion(decimal codProcesoPasoNuevo, decimal codEstadoPrestacionNuevo, decimal codEstadoPaso)
        {
            return new ProcesoPrestacionAuxilio_MPE()
            {
                CODPROCESOPASO = codProcesoPasoNuevo, CODESTADOPASO = codEstadoPaso, CODESTADOPRESTACION = codEstadoPrestacionNuevo
            };
        }

        public AuxilioAsignacionDet_MPE ValidarAuxilioAsignacion(decimal codPrestacion, decimal codauxilioAsignacion 
            , decimal codEstadoPrestacionNuevo, decimal codSubtipoPrestacion, decimal codTipoTramite, bool validarExistenciaUsuario = false, string reparto = "N")
        {
            // Reassignment is checked only when the new state is in this configured list. A
            // non-numeric entry makes decimal.Parse throw.
            List<decimal> ListaFiltroEstados = Motor.LeerConfiguracion2("PREAUX_VALREP", "2,3,5").Split(',').Select(decimal.Parse).ToList();

            if (ListaFiltroEstados.Contains(codEstadoPrestacionNuevo))
            {
                AuxilioAsignacionDet_MPE valUsuarioAsignacion = ObtenerActualAsignacion(codPrestacion, codauxilioAsignacion);

                List<decimal> listAuxilioAsignacoinSED = new List<decimal>() { (decimal)((EnumHelper)AuxilioAsignacionEnum.ValidacionDocumentos).Id, (decimal)((EnumHelper)AuxilioAsignacionEnum.Sustanciacion).Id };
                List<decimal> listAuxilioAsignacoinGalbedex = new List<decimal>() { (decimal)((EnumHelper)AuxilioAsignacionEnum.ValidacionLiquidacion).Id };
                if (valUsuarioAsignacion != null)
                {
                    // Starting from "N" means an assignment type in neither list is never
                    // reassigned. A user lookup that returns null also leaves the state other than
                    // "S".
                    string estadoUsuario = "N";

                    if (listAuxilioAsignacoinSED.Contains(codauxilioAsignacion))
                        estadoUsuario = UsuariosSED(valUsuarioAsignacion.USUARIO)?.INACTIVO;    

                    if (listAuxilioAsignacoinGalbedex.Contains(codauxilioAsignacion))
                        estadoUsuario = UsuariosGalbedex(valUsuarioAsignacion.USUARIO)?.INACTIVO;

                    // The reassignment is built with actualizacionReparto true, which is passed on
                    // to ObtenerUsuario when it picks the new user.
                    if (estadoUsuario == "S")
                        ActualizarAuxilioAsignacion(CargarAuxilioAsignacion(codPrestacion, codauxilioAsignacion, codEstadoPrestacionNuevo, codSubtipoPrestacion, codTipoTramite, validarExistenciaUsuario, true));
                }
            }

            // Callers get an empty model, not null, unless reparto is "S" or the user must be
            // validated.
            return (reparto == "S" || validarExistenciaUsuario) ?  CargarAuxilioAsignacion(codPrestacion, codauxilioAsignacion, codEstadoPrestacionNuevo, codSubtipoPrestacion, codTipoTramite, validarExistenciaUsuario, false) : new AuxilioAsignacionDet_MPE();
        }

        /// <summary>
        /// Cargar asignacion
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codauxilioAsignacion"></param>
        /// <param name="codEstadoPrestacionNuevo"></param>
        /// <param name="codSubtipoPrestacion"></param>
        /// <param name="codTipoTramite"></param>
        /// <param name="validarExistenciaUsuario"></param>
        /// <param name="actualizacionReparto"></param>
        /// <returns></returns>
        public AuxilioAsignacionDet_MPE CargarAuxilioAsignacion(decimal codPrestacion, decimal codauxilioAsignacion
            , decimal codEstadoPrestacionNuevo, decimal codSubtipoPrestacion, decimal codTipoTramite, bool validarExistenciaUsuario = false
            , bool actualizacionReparto = false)
        {
            // FECHA uses local time, and QUIEN records the logged-in user rather than the assigned
            // one.
            return new AuxilioAsignacionDet_MPE()
            {
                CODPRESTACION = codPrestacion,
                CODESTADOPRESTACION = codEstadoPrestacionNuevo,
                CODAUXILIOASIGNACION = codauxilioAsignacion,
                USUARIO = ObtenerUsuario(codEstadoPrestacionNuevo, codSubtipoPrestacion, codTipoTramite
                    , codauxilioAsignacion, validarExistenciaUsuario, actualizacionReparto),
                FECHA = DateTime.Now,
                QUIEN = Motor.Certificado.Usuario
            };
        }

        /// <summary>
        /// Representa el metodo que calcula la edad teniendo en cuenta fecha de nacimiento y fecha a comparar
        /// </summary>
        /// <param name="fechaNacimiento"></param>
        /// <param name="fechaComparar"></param>
        /// <returns></returns>
        public string CalcularEdad(string fechaNacimiento, string fechaComparar = "")
        {
            // Invalid input yields an empty string rather than an exception. Only future or
            // inverted dates throw.
            if (!Validar.EsFecha(fechaNacimiento))
                return "";

            DateTime fechaActual;
            DateTime fechaNac;

            fechaNac = Fecha.ParseFecha(fechaNacimiento);

            if (string.IsNullOrWhiteSpace(fechaComparar))
            { 
                fechaActual = DateTime.Now; 
            }
            else
            {
                if (!Validar.EsFecha(fechaComparar))
                    return "";

                fechaActual = Fecha.ParseFecha(fechaComparar);
            }

            // The check is against the current time, so a date later today is still accepted.
            if (fechaNac > DateTime.Now)
                throw new ApplicationException("Las fechas no pueden ser mayores a la fecha actual");

            if (fechaActual > DateTime.Now)
                throw new ApplicationException("Las fechas no pueden ser mayores a la fecha actual");

            if (fechaNac > fechaActual)
                throw new ApplicationException("La fecha de nacimiento no puede ser mayor");

            int edad = fechaActual.Year - fechaNac.Year;

            // The year is subtracted once more when the birthday has not yet come this year. Born
            // on the 20th of May and compared on the 19th of May 24 years later, 24 minus 1 gives
            // 23.
            if (fechaNac.Month > fechaActual.Month || (fechaNac.Month == fechaActual.Month && fechaNac.Day > fechaActual.Day))
            {
                edad--;
            }
            // The age is returned as text so that invalid input can map to an empty string.
            return edad.ToString();
        }

        /// <summary>
        /// Representa el metodo que determina si la prestacion esta en un estado editable
        /// </summary>
        /// <param name="codEstadoPrestacion"></param>
        /// <returns></returns>
        public bool PuedeEditar(decimal codEstadoPrestacion)
        {
            return EstadoPrestacionAuxilio_M.PuedeEditar(codEstadoPrestacion);
        }

        /// <summary>
        /// Representa el metodo que determina si la prestacion esta en un estado para poder adicionar y eliminar documentos
        /// </summary>
        /// <param name="codEstadoPrestacion"></param>
        /// <returns></returns>
        public bool PuedeAdjuntar(decimal codEstadoPrestacion)
        {
            return EstadoPrestacionAuxilio_M.PuedeAdjuntar(codEstadoPrestacion);
        }

        /// <summary>
        /// Representa el metodo que determina si un usuario puede gestionar la prestacion
        /// </summary>
        /// <param name="codPrestacion"></param>
        public bool PuedeGestionar(decimal codPrestacion)
        {
            Auxilio_MPE auxilio = _auxiliosBD.SeleccionarAuxilio(codPrestacion);

            try
            {
                //Validar que tenga permiso como Coordinador de Prestaciones y el estado
                Motor.Seguridad.Permiso(((EnumHelper)AuxilioAsignacionEnum.CoordinarAuxilios).Nombre, "S");

                // If any exception is thrown here, including a missing coordinator permission,
                // control falls to the manager path below.
                if (ListaFiltroEstados("PREAUXLIPUGE").Contains(auxilio.CODESTADOPRESTACION))
                {
                    return true;
                }
                return false;
            }
            catch
            {
                //Validar que tenga permiso
                Motor.Seguridad.Permiso(((EnumHelper)AuxilioAsignacionEnum.GestionarAuxilios).Nombre, "S");

                //Validar que tenga permiso como Proyector y que esta asignado el usuario en la asignacion
                int codAuxilioAsignacion = (decimal)((EnumHelper)EstadoPrestacionAuxilioEnum.ValidacionDocumentos).Id == auxilio.CODESTADOPRESTACION ? ((EnumHelper)AuxilioAsignacionEnum.ValidacionDocumentos).Id : ((EnumHelper)AuxilioAsignacionEnum.Sustanciacion).Id;
                AuxilioAsignacionDet_MPE procesoPrestacionFlujo = _auxiliosBD.ObtenerActualAsignacion(auxilio.CODPRESTACION, codAuxilioAsignacion);

                //Comparar que el usuario logeado es el mismo que tiene la asignacion de la prestacion
                if (procesoPrestacionFlujo.USUARIO == Motor.Certificado.Usuario)
                {
                    if (ListaFiltroEstados("PREAUXLIPUGE").Contains(auxilio.CODESTADOPRESTACION))
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Representa el método que realiza las validaciones entre los documentos que deben ser adjuntos
        /// </summary>
        /// <param name="codPrestacion"></param>
        private void ValidarDocumentos(decimal codPrestacion)
        {
            List<AuxilioDocumento> documentoLista = _auxiliosBD.CargarDocumentos(codPrestacion, decimal.Zero, decimal.Zero);

            // Only mandatory documents with no stored path count as missing, and all of them are
            // listed together in one message.
            string[] documentosFaltantes = documentoLista.FindAll(f => f.EsObligatorio == "S" && string.IsNullOrEmpty(f.Ruta))
                .Select(s => s.TipoDocumento)
                .ToArray();
            if (documentosFaltantes.Count() > 0)
                throw new ApplicationException(string.Format("Documento(s) obligatorio(s) para esta novedad: {0}", string.Join(", ", documentosFaltantes)));
        }

        /// <summary>
        /// Representa el método que valida el usuario puede seleccionar la prestación
        /// </summary>
        /// <param name="auxilio"></param>
        /// <param name="codAuxilioAsignacion"></param>
        private bool ValidarUsuarioRolxPrestacionEstado(Auxilio_MPE auxilio, decimal codAuxilioAsignacion, string usuario)
        {
            string nombreEstadoPrestacion = ((EnumHelper)AuxilioAsignacionEnum.FilterById((int)codAuxilioAsignacion)).Nombre;
            // The role key joins the assignment name, subtype code and procedure code with
            // hyphens.
            string estado = $"{nombreEstadoPrestacion}-{auxilio.CODSUBTIPOPRESTACION}-{auxilio.CODTIPOTRAMITE}";
            return _auxiliosBD.ValidarUsuarioRolXPrestacionEstado(estado, usuario);
        }

        /// <summary>
        /// Representa el método que obtiene el número del radicado teniendo en cuenta la configuración
        /// 
        /// SIGLA(Entidad)+FECHA+LETRA(SubtipoPrestacion)+LETRA(TipoTramite)+CODPRESTACION
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codEstadoPrestacion"></param>
        /// <returns></returns>
        private string ObtenerNumeroRadicado(decimal codPrestacion, decimal codEstadoPrestacion, string radicadoActual)
        {
            // A filing number is generated only on reaching sustanciación. Any other state returns
            // the existing value unchanged.
            if (codEstadoPrestacion == (decimal)((EnumHelper)EstadoPrestacionAuxilioEnum.Sustanciacion).Id)
            {
                using (PrestacionEconomicaPrc prestacionPrc = new PrestacionEconomicaPrc(Motor))
                {
                    //Se debe llamar por codigo el radicado si la prestacion aun no tiene
                    if (!string.IsNullOrWhiteSpace(radicadoActual))
                        return radicadoActual;

                    Prestacion_MPE prestacion = _auxiliosBD.SeleccionarPrestacion(codPrestacion);
                    Entidad_MH entidad = prestacionPrc.SeleccionarEntidad(prestacion.CODENTIDAD);
                    Auxilio_MPE auxilioModel = _auxiliosBD.SeleccionarAuxilio(prestacion.CODPRESTACION);
                    TipoPrestacionAuxilio_MPE subtipoPrestacionModel = _auxiliosBD.SeleccionarTipoPrestacion(auxilioModel.CODSUBTIPOPRESTACION);
                    TipoTramiteAuxilio_MPE tipoTramiteModel = _auxiliosBD.SeleccionarTipoTramite(auxilioModel.CODTIPOTRAMITE);
                    UtilHGBD util = new UtilHGBD(Motor);

                    string fecha = string.Empty;
                    // On a non-working day the next working day's date is used.
                    // ObtenerFechaRadicado applies the same rule so the number and the filing date
                    // agree.
                    if (util.EsNoHabil(1, DateTime.Today))
                    {
                        fecha += new UtilHGBD(Motor).FechaHabilSiguiente(1, DateTime.Today).ToString("yyyyMMdd");
                    }
                    else
                    {
                        fecha += DateTime.Today.ToString("yyyyMMdd");
                    }

                    // The layout is SIGLA + yyyyMMdd + subtype letter + procedure letter + code.
                    // The "#0" format drops decimals, so prestación 1234 ends in "1234".
                    string radicado = entidad.SIGLA + fecha + subtipoPrestacionModel.LETRA + tipoTramiteModel.LETRA + prestacion.CODPRESTACION.ToString("#0");

                    return radicado;
                }
            }
            else
            {
                // A null current number becomes an empty string for states other than
                // sustanciación.
                return radicadoActual ?? string.Empty;
            }
        }

        /// <summary>
        /// Representa el método que obtiene la fecha radicado
        /// </summary>
        /// <param name="codEstadoPrestacion"></param>
        /// <param name="fechaRadicadoActual"></param>
        /// <returns></returns>
        private DateTime? ObtenerFechaRadicado(decimal codEstadoPrestacion, DateTime? fechaRadicadoActual)
        {
            if (codEstadoPrestacion == (decimal)((EnumHelper)EstadoPrestacionAuxilioEnum.Sustanciacion).Id)
            {
                // A filing date already set is never moved.
                if (fechaRadicadoActual != null)
                    return fechaRadicadoActual;

                DateTime fecha = DateTime.Today;
                UtilHGBD util = new UtilHGBD(Motor);

                if (util.EsNoHabil(1, fecha))
                {
                    fecha = new UtilHGBD(Motor).FechaHabilSiguiente(1, DateTime.Today);
                }
                return fecha;
            }
            else
            { 
                // Outside sustanciación the date may be returned as null.
                return fechaRadicadoActual;
            }
        }

        /// <summary>
        /// Representa el método que realiza las reglas del beneficiario
        /// </summary>
        /// <param name="modelo">Información a salvar</param>
        private void ValidarBeneficiario(AuxilioBeneficiario_M modelo, bool validarReglasOpcionales = true)
        {
            // Document-type codes in this array get a maximum-age rule, and all other codes get a
            // minimum-age rule.
            decimal[] tiposDocumentoMenorDeEdad = { 5, 6 };

            //Validación de campos vacíos o nulos (Los campos obligatorios son validados por el procedimiento almacenado)
            if (modelo.CodTipoDocumento == decimal.Zero)
                throw new ApplicationException("El tipo de documento no es válido");

            //Verificar que la fecha de nacimiento no sea superior a la fecha actual
            if (modelo.FechaNacimiento > DateTime.Today)
                throw new ApplicationException("La fecha de nacimiento no puede ser mayor a la fecha actual");

            //Verificar que sea mayor a 18 para ciertos tipo documento
            if (!tiposDocumentoMenorDeEdad.Contains(modelo.CodTipoDocumento) && modelo.FechaNacimiento.AddYears(18) > DateTime.Today)
                throw new ApplicationException("La edad mínima para este Tipo de Documento es 18 años.");

            // Verificar que sea mayor o igual a 18 años para algunos tipos de documento
            if (tiposDocumentoMenorDeEdad.Contains(modelo.CodTipoDocumento) && modelo.FechaNacimiento.AddYears(18) < DateTime.Today)
                throw new ApplicationException("La edad máxima para este Tipo de Documento es 18 años.");

            List<AuxilioBeneficiarioControl_MPE> controlLista = _auxiliosBD.SeleccionarAuxilioBeneficiarioControlLista();
            List<AuxilioBeneficiario_MPE> auxilioBeneficiarioLista = _auxiliosBD.CargarListaBeneficiarios(modelo.CodPrestacion, false);

            //Reglas adicionales para la edad
            if (validarReglasOpcionales)
            {
                // The control list and beneficiary list are loaded even when these rules are
                // skipped.
                BeneficiarioReglasOpcionales(modelo, controlLista, auxilioBeneficiarioLista);
            }
        }

        /// <summary>
        /// Representa el método que realiza las reglas del beneficiario
        /// </summary>
        /// <param name="modelo">Información a salvar</param>
        private void ValidarBeneficiarioActualizar(AuxilioBeneficiario_M modelo)
        {
            // Unlike ValidarBeneficiario, the kinship rules here always run, and they use the
            // update variant.
            decimal[] tiposDocumentoMenorDeEdad = { 5, 6 };

            //Validación de campos vacíos o nulos (Los campos obligatorios son validados por el procedimiento almacenado)
            if (modelo.CodTipoDocumento == decimal.Zero)
                throw new ApplicationException("El tipo de documento no es válido");

            //Verificar que la fecha de nacimiento no sea superior a la fecha actual
            if (modelo.FechaNacimiento > DateTime.Today)
                throw new ApplicationException("La fecha de nacimiento no puede ser mayor a la fecha actual");

            //Verificar que sea mayor a 18 para ciertos tipo documento
            if (!tiposDocumentoMenorDeEdad.Contains(modelo.CodTipoDocumento) && modelo.FechaNacimiento.AddYears(18) > DateTime.Today)
                throw new ApplicationException("La edad mínima para este Tipo de Documento es 18 años.");

            // Verificar que sea mayor o igual a 18 años para algunos tipos de documento
            if (tiposDocumentoMenorDeEdad.Contains(modelo.CodTipoDocumento) && modelo.FechaNacimiento.AddYears(18) < DateTime.Today)
                throw new ApplicationException("La edad máxima para este Tipo de Documento es 18 años.");

            List<AuxilioBeneficiarioControl_MPE> controlLista = _auxiliosBD.SeleccionarAuxilioBeneficiarioControlLista();
            List<AuxilioBeneficiario_MPE> auxilioBeneficiarioLista = _auxiliosBD.CargarListaBeneficiarios(modelo.CodPrestacion, false);

            //Reglas adicionales para la edad
            BeneficiarioReglasOpcionalesActualizar(modelo, controlLista, auxilioBeneficiarioLista);
        }

        /// <summary>
        /// Representa el método que realiza validaciones por parentesco del beneficiario
        /// </summary>
        /// <param name="modelo">Información a salvar</param>
        /// <param name="controlLista"></param>
        /// <param name="auxilioBeneficiarioLista"></param>
        private void BeneficiarioReglasOpcionales(AuxilioBeneficiario_M modelo, List<AuxilioBeneficiarioControl_MPE> controlLista, List<AuxilioBeneficiario_MPE> auxilioBeneficiarioLista)
        {
            // PARENTESCO holds a comma-separated list of kinship codes matched as text against
            // CodParentesco. For example, "1,2,4" matches code 2. If several rows match, the first
            // one wins.
            AuxilioBeneficiarioControl_MPE parentescoOption = controlLista.FirstOrDefault(x => x.PARENTESCO.Split(',').Contains(modelo.CodParentesco.ToString()));
            if (parentescoOption == null) throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PENAUX_CONAPL", ""));

            // The check is skipped when either the limit or the age is null, and an age equal to
            // the limit is accepted.
            if (parentescoOption.EDADLIMITE != null && modelo.Edad != null && modelo.Edad > parentescoOption.EDADLIMITE) throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PENAUX_EDALIM", ""));

            // An empty or null list means this is the first beneficiary, so the duplicate, repeat
            // and related-kinship checks do not apply.
            if (auxilioBeneficiarioLista != null && auxilioBeneficiarioLista.Any())
            {
                //si el numero de documento del beneficiario ya existe para esa misma prestacion añade mensaje indicando que no es posible registrar más de un beneficiario con el mismo número de documento
                if (auxilioBeneficiarioLista.Any(x => x.CODTIPODOCUMENTO == modelo.CodTipoDocumento && x.NUMDOCUMENTO == modelo.NumDocumento)) throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PENAUX_BENREG", ""));

                //si el parentesco del beneficiario ya existe para esa misma prestacion y el campo REPETIBLE es 'N' añade mensaje indicando que este parentesco no es repetible
                if (auxilioBeneficiarioLista.Any(x => x.CODPARENTESCO == modelo.CodParentesco) && parentescoOption.REPETIBLE == "N") throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PENAUX_BENREP", ""));

                // Every entry of PARENTESCOLISTA must be numeric, or Convert.ToDecimal throws
                // before any rule is applied.
                string[] parentescoSplit = parentescoOption.PARENTESCOLISTA.Split(',');
                List<decimal> parentescoLista = parentescoSplit.Select(x => Convert.ToDecimal(x)).ToList();
                // At least one existing beneficiary must have a kinship in this list. With
                // PARENTESCOLISTA "1,2" and existing beneficiaries of kinship 3 only, the new one
                // is rejected.
                List<AuxilioBeneficiario_MPE> auxiliosFiltradosPorparentesco = auxilioBeneficiarioLista.Where(x => parentescoLista.Contains(x.CODPARENTESCO)).ToList();

                //si el parentesco del beneficiario no existe en el campo PARENTESCOLISTA para esa misma prestacion añade mensaje indicando qiue este parentesco no es asociado con ninguno existente
                if (!auxiliosFiltradosPorparentesco.Any()) throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PENAUX_PARPER", ""));
            }
        }

        /// <summary>
        /// Representa el método que realiza validaciones por parentesco del beneficiario
        /// </summary>
        /// <param name="modelo">Información a salvar</param>
        /// <param name="controlLista"></param>
        /// <param name="auxilioBeneficiarioLista"></param>
        private void BeneficiarioReglasOpcionalesActualizar(AuxilioBeneficiario_M modelo, List<AuxilioBeneficiarioControl_MPE> controlLista, List<AuxilioBeneficiario_MPE> auxilioBeneficiarioLista)
        {
            AuxilioBeneficiarioControl_MPE parentescoOption = controlLista.FirstOrDefault(x => x.PARENTESCO.Split(',').Contains(modelo.CodParentesco.ToString()));
            if (parentescoOption == null) throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PENAUX_CONAPL", ""));

            if (parentescoOption.EDADLIMITE != null && modelo.Edad != null && modelo.Edad > parentescoOption.EDADLIMITE) throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PENAUX_EDALIM", ""));

            if (auxilioBeneficiarioLista != null && auxilioBeneficiarioLista.Any())
            {
                //si el parentesco del beneficiario ya existe para esa misma prestacion y el campo REPETIBLE es 'N' añade mensaje indicando que este parentesco no es repetible
                if (auxilioBeneficiarioLista.Any(x => x.CODPARENTESCO == modelo.CodParentesco) && parentescoOption.REPETIBLE == "N") throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PENAUX_BENREP", ""));

                // The update variant has no duplicate-document check, so a beneficiary being
                // edited is not rejected for matching its own stored document.
                string[] parentescoSplit = parentescoOption.PARENTESCOLISTA.Split(',');
                List<decimal> parentescoLista = parentescoSplit.Select(x => Convert.ToDecimal(x)).ToList();
                List<AuxilioBeneficiario_MPE> auxiliosFiltradosPorparentesco = auxilioBeneficiarioLista.Where(x => parentescoLista.Contains(x.CODPARENTESCO)).ToList();

                //si el parentesco del beneficiario no existe en el campo PARENTESCOLISTA para esa misma prestacion añade mensaje indicando qiue este parentesco no es asociado con ninguno existente
                if (!auxiliosFiltradosPorparentesco.Any()) throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PENAUX_PARPER", ""));
            }
        }

        /// <summary>
        /// Representa el método que realiza las validaciones por entidad
        /// </summary>
        /// <param name="codPrestacion">Identificador de prestación</param>
        /// <returns></returns>
        private Dictionary<decimal, string> ValidacionesEntidad(decimal codPrestacion)
        {
            Dictionary<decimal, string> resultado = new Dictionary<decimal, string>();
            List<AuxilioBeneficiario_MPE> auxilioBeneficiarioLista = SeleccionarAuxilioBeneficiarioLista(codPrestacion);

            // Ordena la lista de beneficiarios para que el cónyuge siempre esté primero
            auxilioBeneficiarioLista = ObtenerListaBeneficiarioOrdenadaPorParentesco(auxilioBeneficiarioLista);

            List<AuxilioBeneficiarioControl_MPE> controlLista = _auxiliosBD.SeleccionarAuxilioBeneficiarioControlLista();
            List<AuxilioBeneficiario_MPE> nuevosAuxilioBeneficiarioLista;
            AuxilioBeneficiario_M consulta;
            foreach (AuxilioBeneficiario_MPE item in (auxilioBeneficiarioLista ?? new List<AuxilioBeneficiario_MPE>()))
            {
                try
                {
                    // Each beneficiary is checked against every other one, with itself left out by
                    // id, so its own document and kinship never count as a duplicate of itself.
                    nuevosAuxilioBeneficiarioLista = auxilioBeneficiarioLista.Where(x => x.CODAUXILIOBENEFICIARIO != item.CODAUXILIOBENEFICIARIO).ToList();
                    // Only kinship, age, document type and number are copied, so only the kinship
                    // rules run here; the document-type age rules in ValidarBeneficiario do not.
                    consulta = new AuxilioBeneficiario_M() { CodParentesco = item.CODPARENTESCO, Edad = item.EDAD, CodTipoDocumento = item.CODTIPODOCUMENTO, NumDocumento = item.NUMDOCUMENTO };
                    BeneficiarioReglasOpcionales(consulta, controlLista, nuevosAuxilioBeneficiarioLista);
                }
                catch (Exception ex)
                {
                    // Errors are collected per beneficiary rather than thrown, so one bad record
                    // does not stop the rest from being checked. An empty result means every
                    // beneficiary passed.
                    resultado.Add(item.CODAUXILIOBENEFICIARIO, ex.Message);
                }
            }
            return resultado;
        }
        #endregion
    }
}
