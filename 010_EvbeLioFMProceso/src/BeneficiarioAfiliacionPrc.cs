/*
 * Collects, validates and saves requests to add a beneficiary under an existing affiliate, where
 * each request is a novedad record moving through a process. The constructor opens the familiar
 * and affiliate data access objects and an API connection on the shared Motor, and Dispose
 * releases the two data access objects. The CargarBeneficiario overloads prefill the form model,
 * and ConsultarAfiliacion reads a saved novedad back into that model, either from the local
 * database or through an HTTP API chosen by the UsaBDFOMAG setting. AfiliacionBeneficiario runs a
 * fixed chain of validations that throw ApplicationException on the first broken rule, then maps
 * the model into a Novedad_MFM and advances the process step; AfiliacionBeneficiarioREG adds a
 * registry lookup and a self-affiliation check before delegating to it. Several validations
 * re-read the same novedad and, when configuration 6425 is "S", swap the employee code for the
 * novedad's reference document number.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EvbeLio.SS.Modelo;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Novedad_MFM = FendaNo.Modelo.FM.Novedad_MFM;
using NovedadDocumento = FendaNo.Modelo.FM.NovedadDocumento;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Clase que permite realizar las acciones de afiliacion de beneficiarios.
    /// </summary>
    public class BeneficiarioAfiliacionPrc : BasePrc
    {
        #region CAMPOS

        /// <summary>
        /// Acceso a la capa BD - familiarBD
        /// </summary>
        private FamiliarBD _familiarBD;

        /// <summary>
        /// Acceso a la capa BD - afiliadoBD
        /// </summary>
        private AfiliadoBD _afiliadoBD;

        /// <summary>
        /// API connection built once in the constructor from the Motor and reused by
        /// ConsultarAfiliacionAPI for every HTTP call.
        /// </summary>
        private Conexion_MH _conexionApi;

        #endregion CAMPOS

        #region CONSTRUCTOR/DESTRUCTOR

        /// <summary>
        /// Constructor de la clase a partir del Motor de BD
        /// </summary>
        /// <param name="MotorBD">Motor de BD heredado </param>
        public BeneficiarioAfiliacionPrc(Motor MotorBD) : base(MotorBD)
        {
            // Both data access objects share the inherited Motor, so their queries run on the same
            // engine as the process calls made later through Motor.
            _familiarBD = new FamiliarBD(Motor);
            _afiliadoBD = new AfiliadoBD(Motor);
            // Built here so the API path in ConsultarAfiliacionAPI does not need to open a
            // connection per request.
            _conexionApi = ClienteApiGALBEDEX.ConexionApi(Motor);
        }

        /// <summary>
        /// Sobrecarga destructor
        /// </summary>
        /// <param name="Disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Managed members are disposed only when called through Dispose, not from a finalizer
            // path.
            if (disposing)
            {
                _familiarBD.Dispose();
                _afiliadoBD.Dispose();
            }

            // The fields are cleared in both paths, so any method that uses _familiarBD or
            // _afiliadoBD after disposal fails on a null reference.
            _familiarBD = null;
            _afiliadoBD = null;
            // The base class is disposed last, after the members that were built from its Motor.
            base.Dispose(disposing);
        }
        #endregion CONSTRUCTOR/DESTRUCTOR


        /// <summary>
        ///  Metodo para cargar los datos de la interfaz de la afiliacion de un beneficiario
        /// </summary>
        /// <param name="codProcesoNovedad"></param>
        /// <returns></returns>
        public BeneficiarioViewModel CargarBeneficiario(decimal codProcesoNovedad)
        {
            // Form model for a new beneficiary: only the novedad codes and the two configured
            // legal texts are filled, everything else keeps its defaults.
            BeneficiarioViewModel beneficiarioViewModel = new BeneficiarioViewModel();
            // ProcesoNovedadPrc is disposed when the block ends, after both message lookups have
            // run.
            using (ProcesoNovedadPrc procesoNovedadPrc = new ProcesoNovedadPrc(this.Motor))
            {
                // The process record supplies the novedad code that later validations and the save
                // step use to find the novedad.
                var procesoNovedad = procesoNovedadPrc.Seleccionar(codProcesoNovedad);
                beneficiarioViewModel.CODNOVEDAD = procesoNovedad.CODNOVEDAD;
                beneficiarioViewModel.CODPROCESONOVEDAD = codProcesoNovedad;
                // Reads the configured text stored under key NOVAFIDEC; ToString is called on the
                // scalar result, so the message must be present in MENSAJE_TPE for this to produce
                // text.
                beneficiarioViewModel.DECLAROTEXTO = Motor.LeerEscalar(
                    "SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIDEC"),
                    "Configurar mensaje"
                ).ToString();
                // Configurar mensaje
                beneficiarioViewModel.AUTORIZATEXTO = Motor.LeerEscalar(
                        "SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIAUT"),
                        "Configurar mensaje"
                    ).ToString();
            }
            // Returned even though the beneficiary fields are empty, since the form fills them.
            return beneficiarioViewModel;
        }

        /// <summary>
        /// Método para cargar los datos de la interfaz de la afiliación de un beneficiario devolución
        /// </summary>
        /// <param name="codProcesoNovedad"></param>
        /// <param name="codEmpleado"></param>
        /// <param name="codFamiliar"></param>
        /// <returns></returns>
        public BeneficiarioViewModel CargarBeneficiario(decimal codProcesoNovedad, decimal codEmpleado, decimal codFamiliar)
        {
            // Same as the first overload, but prefills the person's data from an existing familiar
            // record so a returned request can be corrected.
            BeneficiarioViewModel beneficiarioViewModel = new BeneficiarioViewModel();
            using (ProcesoNovedadPrc procesoNovedadPrc = new ProcesoNovedadPrc(this.Motor))
            {
                var procesoNovedad = procesoNovedadPrc.Seleccionar(codProcesoNovedad);
                beneficiarioViewModel.CODNOVEDAD = procesoNovedad.CODNOVEDAD;
                beneficiarioViewModel.CODPROCESONOVEDAD = codProcesoNovedad;
                // Address gets an empty object so the form has a non-null address to bind to even
                // when no familiar is found.
                beneficiarioViewModel.DIRECCION = new Direccion_MTH();
                // Looks up the familiar by the pair CODEMPLEADO and CONSECUTIVO, using codFamiliar
                // as the consecutive number within that employee.
                var familiar = _familiarBD.Seleccionar(new Familiar_MPP { CODEMPLEADO = codEmpleado, CONSECUTIVO = codFamiliar });
                // When no familiar matches, the model carries only the codes, the empty address
                // and the legal texts.
                if (familiar != null)
                {
                    beneficiarioViewModel.NOMBRE1 = familiar.NOMBRE1;
                    beneficiarioViewModel.NOMBRE2 = familiar.NOMBRE2;
                    beneficiarioViewModel.APELLIDO1 = familiar.APELLIDO1;
                    beneficiarioViewModel.APELLIDO2 = familiar.APELLIDO2;
                    beneficiarioViewModel.CODCIUDADRESIDENCIA = familiar.CODCIUDADRESIDENCIA;
                    beneficiarioViewModel.CODEMPLEADO = familiar.CODEMPLEADO;
                    beneficiarioViewModel.CODPARENTESCO = familiar.CODPARENTESCO;
                    beneficiarioViewModel.TIPODOCUMENTO = familiar.CODTIPODOCUMENTO;
                    beneficiarioViewModel.NUMERODOCUMENTO = familiar.NUMDOC;
                    beneficiarioViewModel.EMAIL = familiar.EMAIL;
                    beneficiarioViewModel.FECHANACIMIENTO = familiar.FECHANACIMIENTO;
                    beneficiarioViewModel.GRUPOSANGUINEO = familiar.GRUPOSANGUINEO;
                    beneficiarioViewModel.TELEFONO = familiar.TELEFONO;
                    // The mobile phone field is filled from the familiar's TELEFONO value.
                    beneficiarioViewModel.TELEFONOCELULAR = familiar.TELEFONO;
                    // The stored city code is resolved to a city record, and only its CIUDAD name
                    // is shown as the residence place.
                    var ciudad = _afiliadoBD.ObtenerCiudadyDepartamento(familiar.CODCIUDADRESIDENCIA);
                    beneficiarioViewModel.LUGARRESIDENCIA = ciudad.CIUDAD;
                }
                // Legal texts are loaded whether or not a familiar was found.
                beneficiarioViewModel.DECLAROTEXTO = Motor.LeerEscalar(
                    "SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIDEC"),
                    "Configurar mensaje"
                ).ToString();
                // Configurar mensaje
                beneficiarioViewModel.AUTORIZATEXTO = Motor.LeerEscalar(
                        "SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIAUT"),
                        "Configurar mensaje"
                    ).ToString();
            }
            // Returns the model with or without familiar data, depending on the lookup above.
            return beneficiarioViewModel;
        }


        /// <summary>
        ///  Metodo para consultar los datos de una afiliacion de un beneficiario
        /// </summary>
        /// <param name="codNovedad"></param>
        /// <returns></returns>
        public BeneficiarioViewModel ConsultarAfiliacion(decimal codNovedad)
        {
            // Rebuilds the form model from a saved novedad, the reverse of the mapping done in
            // AfiliacionBeneficiario.
            using (NovedadPrc novedadPrc = new NovedadPrc(this.Motor))
            {
                // Obtener la novedad usando el repositorio
                var novedad = novedadPrc.Seleccionar(codNovedad);
                // Mapear la novedad a los datos visuales
                var datosVisuales = new BeneficiarioViewModel
                {
                    CODNOVEDAD = novedad.CODNOVEDAD,
                    TIPODOCUMENTO = novedad.CODTIPODOCUMENTO,
                    NUMERODOCUMENTO = novedad.NUMERODOCUMENTO,
                    CODESTADONOVEDAD = novedad.CODESTADONOVEDAD,
                    CODMOTIVODEVOLUCION = novedad.CODMOTIVODEVOLUCION,
                    MOTIVODEVOLUCIONDESCRIPCION = novedad.MOTIVODEVOLUCIONDESCRIPCION
                };
                // Nullable novedad fields are copied only when they have a value, so missing ones
                // keep the model's default values instead of being overwritten.
                if (novedad.FECHANACIMIENTO.HasValue) datosVisuales.FECHANACIMIENTO = novedad.FECHANACIMIENTO.Value;
                if (novedad.CODCIUDADNACIMIENTO.HasValue) datosVisuales.CODCIUDADNACIMIENTO = novedad.CODCIUDADNACIMIENTO.Value;
                if (novedad.CODPARENTESCO.HasValue) datosVisuales.CODPARENTESCO = novedad.CODPARENTESCO.Value;
                datosVisuales.TELEFONO = novedad.TELEFONO;
                datosVisuales.TELEFONOCELULAR = novedad.CELULAR;
                datosVisuales.DIRECCIONCOMPLETA = novedad.DIRECCION;
                datosVisuales.GRUPOSANGUINEO = novedad.GRUPOSANGUINEO;
                if (novedad.CODCIUDADRESIDENCIA.HasValue) datosVisuales.CODCIUDADRESIDENCIA = novedad.CODCIUDADRESIDENCIA.Value;
                datosVisuales.EMAIL = novedad.EMAIL;
                datosVisuales.NOMBRE1 = novedad.NOMBRE1;
                datosVisuales.NOMBRE2 = novedad.NOMBRE2;
                datosVisuales.APELLIDO1 = novedad.APELLIDO1;
                datosVisuales.APELLIDO2 = novedad.APELLIDO2;
                if (novedad.CODESTADOCIVIL.HasValue) datosVisuales.ESTADOCIVIL = novedad.CODESTADOCIVIL.Value;
                datosVisuales.CODSEXO = novedad.CODSEXO;
                if (novedad.CODTIPODISCAPACIDAD.HasValue) datosVisuales.CODTIPODISCAPACIDAD = novedad.CODTIPODISCAPACIDAD.Value;
                if (novedad.CODGRADODISCAPACIDAD.HasValue) datosVisuales.CODGRADODISCAPACIDAD = novedad.CODGRADODISCAPACIDAD.Value;
                datosVisuales.FALLOJUDICIAL = novedad.FALLOJUDICIAL;
                datosVisuales.NUMEROFALLO = novedad.NUMEROFALLO;
                datosVisuales.FECHAFALLO = novedad.FECHAFALLO;
                datosVisuales.FECHAFINAL = novedad.FECHAFINAL;
                datosVisuales.FECHAINICIAL = novedad.FECHAINICIAL;
                datosVisuales.CODTIPOFALLO = novedad.CODTIPOFALLO;
                datosVisuales.CODTERCERO = novedad.CODTERCERO;
                // The confirmation email is set equal to the email, so a model read here and sent
                // back passes the equality check in ValidarInsertarBeneficiario.
                datosVisuales.VERIFICAEMAIL = novedad.EMAIL;
                datosVisuales.CODMOTIVO = novedad.CODMOTIVO;
                datosVisuales.MOTIVODESCRIPCION = novedad.MOTIVODESCRIPCION;
                // The model is returned from inside the using block; NovedadPrc is disposed on the
                // way out.
                datosVisuales.CODTIPOAFILIADO = novedad.CODTIPOAFILIADO;
                return datosVisuales;
            }
        }

        /// <summary>
        /// Método para consultar los datos de la afiliación vía la API
        /// </summary>
        /// <param name="codigoNovedad">Código de la novedad</param>
        /// <returns><see cref="BeneficiarioViewModel"/></returns>
        public BeneficiarioViewModel ConsultarAfiliacionAPI(decimal codigoNovedad)
        {
            // Only the exact value "S" selects the local database; any other value, including a
            // missing key read as null, sends the query to the API.
            string usaBDFOMAG = ConfigurationManager.AppSettings["UsaBDFOMAG"];
            if (usaBDFOMAG == "S") return ConsultarAfiliacion(codigoNovedad);
            else
            {
                // Base address and relative path of the consultation endpoint both come from app
                // settings; the call below depends on both being configured.
                string url = ConfigurationManager.AppSettings["ApiFMUrl"];
                string uri = ConfigurationManager.AppSettings["ApiFMUriBeneficiarioAfiliacionConsultar"];
                // Stays null if the API call yields no model, and that null is what the caller
                // receives.
                BeneficiarioViewModel modelo = null;
                // The async API call runs on a thread-pool task and the caller blocks on
                // GetResult, so this method stays synchronous; exceptions from the call come out
                // of GetResult.
                Task.Run(async () =>
                {
                    // Posts the novedad code as the request body and deserializes the reply into a
                    // BeneficiarioViewModel.
                    modelo = await ClienteApiGALBEDEX.ConsumirApiFM<BeneficiarioViewModel, decimal>(Motor, _conexionApi, MetodosHttpEnum.Post,
                    codigoNovedad, url, uri, null, "");
                }).GetAwaiter().GetResult();
                return modelo;
            }
        }


        /// <summary>
        /// Funcion para afiliar a un beneficiario de un afiliado actual
        /// </summary>
        /// <param name="beneficiarioViewModel">View model que trae los datos del afiliado a crear</param>
        /// 
        /// <returns><see langword="true"/> en caso de que el beneficiario se afilie correctamente sino <see langword="false"/></returns>
        public bool AfiliacionBeneficiario(BeneficiarioViewModel beneficiarioViewModel)
        {
            // Validations run in this order and each throws ApplicationException on the first rule
            // it breaks, so nothing is saved unless every check passes.
            ValidarContieneBeneficiario(beneficiarioViewModel);

            ValidarInsertarBeneficiario(beneficiarioViewModel);

            // Both the birth city and the residence city must resolve to a valid city and be
            // non-zero.
            ValidarCiudad(beneficiarioViewModel.CODCIUDADNACIMIENTO);

            ValidarCiudad(beneficiarioViewModel.CODCIUDADRESIDENCIA);

            // Fails if any document marked as mandatory for this novedad still has no stored path.
            ValidarDocumentos(beneficiarioViewModel.CODNOVEDAD);

            ValidarParentesco(beneficiarioViewModel);

            // Runs after ValidarParentesco, which already rejects grade 1 with a disability type;
            // this check adds the grade 0 case.
            ValidarGradoDiscapacidad(beneficiarioViewModel.CODTIPODISCAPACIDAD, beneficiarioViewModel.CODGRADODISCAPACIDAD);

            // Checks the documents required for this novedad type and relationship, plus court
            // ruling documents when a ruling is declared.
            ValidarDocumentosXParentesco(beneficiarioViewModel);

            using (NovedadPrc novedadPrc = new NovedadPrc(this.Motor))
            {
                // A fresh novedad is built from the model rather than loaded, so every field below
                // is taken from the submitted form.
                var novedad = new Novedad_MFM();
                novedad.CODNOVEDAD = beneficiarioViewModel.CODNOVEDAD;
                novedad.CODTIPODOCUMENTO = beneficiarioViewModel.TIPODOCUMENTO;
                novedad.NUMERODOCUMENTO = beneficiarioViewModel.NUMERODOCUMENTO;
                novedad.FECHANACIMIENTO = beneficiarioViewModel.FECHANACIMIENTO;
                novedad.CODCIUDADNACIMIENTO = beneficiarioViewModel.CODCIUDADNACIMIENTO;
                novedad.CODPARENTESCO = beneficiarioViewModel.CODPARENTESCO;
                novedad.TELEFONO = beneficiarioViewModel.TELEFONO;
                novedad.CELULAR = beneficiarioViewModel.TELEFONOCELULAR;
                novedad.DIRECCION = beneficiarioViewModel.DIRECCIONCOMPLETA;
                novedad.GRUPOSANGUINEO = beneficiarioViewModel.GRUPOSANGUINEO;
                novedad.CODCIUDADRESIDENCIA = beneficiarioViewModel.CODCIUDADRESIDENCIA;
                novedad.EMAIL = beneficiarioViewModel.EMAIL;
                // First name and first surname are required here because ToUpperInvariant is
                // called on them directly; the second name and surname are optional and stay null
                // when empty.
                novedad.NOMBRE1 = beneficiarioViewModel.NOMBRE1.ToUpperInvariant();
                novedad.NOMBRE2 = beneficiarioViewModel.NOMBRE2?.ToUpperInvariant();
                novedad.APELLIDO1 = beneficiarioViewModel.APELLIDO1.ToUpperInvariant();
                novedad.APELLIDO2 = beneficiarioViewModel.APELLIDO2?.ToUpperInvariant();
                novedad.CODESTADOCIVIL = beneficiarioViewModel.ESTADOCIVIL;
                novedad.CODSEXO = beneficiarioViewModel.CODSEXO;
                novedad.CODTIPODISCAPACIDAD = beneficiarioViewModel.CODTIPODISCAPACIDAD;
                novedad.CODGRADODISCAPACIDAD = beneficiarioViewModel.CODGRADODISCAPACIDAD;
                novedad.FALLOJUDICIAL = beneficiarioViewModel.FALLOJUDICIAL;
                novedad.NUMEROFALLO = beneficiarioViewModel.NUMEROFALLO;
                novedad.FECHAFALLO = beneficiarioViewModel.FECHAFALLO;
                novedad.CODTERCERO = beneficiarioViewModel.CODTERCERO;
                novedad.FECHAINICIAL = beneficiarioViewModel.FECHAINICIAL;
                novedad.FECHAFINAL = beneficiarioViewModel.FECHAFINAL;
                novedad.CODTIPOFALLO = beneficiarioViewModel.CODTIPOFALLO;
                // A missing affiliate type is stored as 0.
                novedad.CODTIPOAFILIADO = beneficiarioViewModel.CODTIPOAFILIADO ?? 0;
                // Advances the novedad identified by CODNOVEDAD and CODPROCESONOVEDAD with step
                // state EnumEstadoPaso.Transaccion, passing the mapped novedad and false.
                novedadPrc.TransaccionSiguientePaso(
                    beneficiarioViewModel.CODNOVEDAD,
                    beneficiarioViewModel.CODPROCESONOVEDAD,
                    EnumEstadoPaso.Transaccion,
                    novedad,
                    false);
            }

            // Always true when reached; every failure is reported by an exception thrown earlier.
            return true;
        }



        /// <summary>
        /// Funcion para afiliar a un beneficiario de un afiliado actual
        /// </summary>
        /// <remarks>Solo se usa para el proceso por regulador</remarks>
        /// <param name="beneficiarioViewModel">View model que trae los datos del afiliado a crear</param>
        /// 
        /// <returns><see langword="true"/> en caso de que el beneficiario se afilie correctamente sino <see langword="false"/></returns>
        public bool AfiliacionBeneficiarioREG(BeneficiarioViewModel beneficiarioViewModel)
        {
            var conexionApiGALBEDEX = ClienteApiGALBEDEX.ConexionApi(this.Motor);

            // Starts with the employee from the form; may be replaced below by the novedad's
            // reference document.
            decimal codEmpleado = beneficiarioViewModel.CODEMPLEADO;
            string numeroDocumentoRef = "";

            // The registry lookup runs only when RNEC_AFILIACION is "S" (default "N") and the
            // document type code is 1.
            if (Motor.LeerConfiguracion2("RNEC_AFILIACION", "N") == "S" && beneficiarioViewModel.TIPODOCUMENTO == 1)
            {
                // An HttpRequestException from the registry is recorded in the audit trail and the
                // affiliation continues; any other exception stops it.
                try
                {
                    // Verificar contra la Registraduria
                    using (RegistraduriaServicioPrc registraduriaServicioPrc = new RegistraduriaServicioPrc(this.Motor))
                    {
                        // Queries the registry for the beneficiary's document number with the two
                        // flags false and true.
                        registraduriaServicioPrc.ConsultaRegistraduriaIndividual(beneficiarioViewModel.NUMERODOCUMENTO, false, true);
                    }
                }
                catch (HttpRequestException ex)
                {
                    //continuar 
                    Motor.Auditoria.Pista("HG", "666", "E", ex.Message);
                }
            }

            using (NovedadPrc novedadPrc = new NovedadPrc(Motor))
            {
                // The novedad's reference document number is read here for the employee swap
                // below.
                var novedad = novedadPrc.Seleccionar(beneficiarioViewModel.CODNOVEDAD);
                numeroDocumentoRef = novedad.NUMERODOCUMENTOREF;
                // With configuration 6425 set to "S" (its default), the titular is the reference
                // document, which must parse as a number or decimal.Parse throws FormatException.
                if (Motor.LeerConfiguracion(6425, "S") == "S") codEmpleado = decimal.Parse(numeroDocumentoRef);
            }

            // Consultar que el afiliado no sea el cotizante
            if (codEmpleado == decimal.Parse(beneficiarioViewModel.NUMERODOCUMENTO))
            {
                // Reached when the titular code equals the beneficiary's document number; for
                // example reference "1234" and document "1234" are rejected. The document number
                // must also parse as a decimal.
                throw new ApplicationException("El afiliado no puede ser beneficiario ni cotizante de si mismo.");
            }

            // Continua afiliación para el beneficiario
            return AfiliacionBeneficiario(beneficiarioViewModel);
        }

        #region VALIDACIONES

        #region VALIDACION BENEFICIARIO
        /// <summary>
        /// Checks that the person is not already in process or affiliated, then the age, email and
        /// phone rules of the form.
        /// </summary>
        private void ValidarInsertarBeneficiario(BeneficiarioViewModel beneficiarioViewModel)
        {
            DateTime fechaNacimiento = beneficiarioViewModel.FECHANACIMIENTO;
            // Document type codes 5 and 6 are the ones exempt from the adult age rule below.
            decimal[] TIPO_DOCUMENTOCORTO = { 5, 6 };
            var numDocumentoRef = "";
            // Inicializar por si se debe usar el Afiliado principal
            decimal codEmpleado = beneficiarioViewModel.CODEMPLEADO;

            // Type 0 is rejected before any database read.
            if (beneficiarioViewModel.TIPODOCUMENTO == 0) throw new ApplicationException("El tipo de documento no es válido");

            // Obtener el documento de la novedad de la que se desea agregar la afiliación y validar que no exista una novedad del mismo Beneficiario
            using (NovedadPrc novedadPrc = new NovedadPrc(Motor))
            {
                var novedad = novedadPrc.Seleccionar(beneficiarioViewModel.CODNOVEDAD);
                // Loads every novedad of the employee from the form to look for a duplicate
                // request.
                var novedadesAfiliado = novedadPrc.SeleccionarXEmpleado(beneficiarioViewModel.CODEMPLEADO);
                // A duplicate is an existing novedad of the same novedad type and same document
                // type and number whose state code is 1.
                if (novedadesAfiliado != null
                    && novedadesAfiliado.Any(x => x.CODTIPONOVEDAD == novedad.CODTIPONOVEDAD && x.CODTIPODOCUMENTO == beneficiarioViewModel.TIPODOCUMENTO && x.NUMERODOCUMENTO == beneficiarioViewModel.NUMERODOCUMENTO && x.CODESTADONOVEDAD == 1))
                {
                    throw new ApplicationException("Ya está en proceso una novedad similar para el mismo beneficiario");
                }
                else
                {
                    // Kept only when there is no duplicate, for the employee swap controlled by
                    // configuration 6425.
                    numDocumentoRef = novedad.NUMERODOCUMENTOREF;
                }

            }
            // Obtener el empleado a crear segun el parametro si apunta al RefTraer
            if (Motor.LeerConfiguracion(6425, "S") == "S") codEmpleado = decimal.Parse(numDocumentoRef);

            //Si no existe el beneficiario en la afiliación, validar en la tabla de Afiliados
            using (AfiliadoPrc afiliadoPrc = new AfiliadoPrc(Motor))
            {
                // First looks for the document among the beneficiaries of the chosen titular; the
                // document number must parse as a decimal.
                var afiliado = afiliadoPrc.CargarAfiliado(codEmpleado, Convert.ToDecimal(beneficiarioViewModel.NUMERODOCUMENTO));
                if (afiliado != null)
                {
                    // Any ACTIVO value containing "1" is reported as Activo, anything else as
                    // Inactivo.
                    string activo = afiliado.ACTIVO.Contains("1") ? "Activo" : "Inactivo";
                    throw new ApplicationException($"Ya tiene un beneficiario con número de documento {beneficiarioViewModel.NUMERODOCUMENTO} en estado {activo}.");
                }

                //Validar en la tabla de Afiliados
                var validaAfiliado = afiliadoPrc.Seleccionar(beneficiarioViewModel.TIPODOCUMENTO, beneficiarioViewModel.NUMERODOCUMENTO);
                // Then looks for the person anywhere in the affiliates table by document type and
                // number, regardless of titular.
                if (validaAfiliado != null)
                {
                    string activo = validaAfiliado.ACTIVO.Contains("1") ? "Activo" : "Inactivo";
                    throw new ApplicationException($"La persona relacionada a la afiliación con documento { beneficiarioViewModel.NUMERODOCUMENTO } ya existe en la base de datos en estado { activo}.");
                }

            }

            // Validar comparaciones en documentos
            if (beneficiarioViewModel.TIPODOCUMENTO == 5 && !(fechaNacimiento.AddYears(7) <= DateTime.Today && fechaNacimiento.AddYears(18) > DateTime.Today))
                throw new ApplicationException("Para el tipo de documento TI la Edad debe estar entre 7 y 18 años.");

            // Email and confirmation must be equal as strings, so differing case counts as a
            // mismatch.
            if (beneficiarioViewModel.EMAIL != beneficiarioViewModel.VERIFICAEMAIL) throw new ApplicationException("Los campos Correo y Confirmación Correo deben ser iguales");

            // For every type other than 5 and 6 the person must be at least 18; a future birth
            // date also fails here first, since adding 18 years still lands after today.
            if (!TIPO_DOCUMENTOCORTO.Contains(beneficiarioViewModel.TIPODOCUMENTO))
            {
                if (beneficiarioViewModel.FECHANACIMIENTO.AddYears(18) > DateTime.Today) throw new ApplicationException("La edad mínima para este Tipo de Documento es 18 años.");
            }
            // Only reached by types 5 and 6; with type 5 a future date has already failed the 7 to
            // 18 range check above.
            if (fechaNacimiento > DateTime.Today) throw new ApplicationException("La fecha de nacimiento no puede ser mayor a la fecha actual");

            // The mobile number must be exactly 10 characters long; its content is not checked.
            if (!(beneficiarioViewModel.TELEFONOCELULAR.Length == 10)) throw new ApplicationException("El campo celular debe tener 10 dígitos exactos");

        }

        /// <summary>
        /// A city is valid only when the lookup returns a non-empty value and the code is not zero.
        /// </summary>
        private void ValidarCiudad(decimal codCiudad)
        {
            // A general lookup object is created per call and resolves the code passed as text.
            ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);
            var validarCiudad = clasesGeneralesPrc.ValidarCiudadExt(codCiudad.ToString());
            //Si el parametro de ciudad está vacío.
            if (string.IsNullOrEmpty(validarCiudad) || codCiudad == 0)
                throw new ApplicationException("Ciudad no válida.");

        }

        /// <summary>
        /// Applies relationship rules: document type by age, court ruling, residence country,
        /// disability consistency, repetition limits and maximum age from the relationship
        /// configuration.
        /// </summary>
        private void ValidarParentesco(BeneficiarioViewModel beneficiarioViewModeld)
        {
            // codEmpleado stays as sent by the form and is used for novedad lookups, while
            // codTitular may switch to the reference document and is used for affiliate lookups.
            var codEmpleado = beneficiarioViewModeld.CODEMPLEADO;
            decimal codTitular = beneficiarioViewModeld.CODEMPLEADO;
            decimal codParentesco = beneficiarioViewModeld.CODPARENTESCO;
            string falloJudicial = beneficiarioViewModeld.FALLOJUDICIAL;
            DateTime fechaNacimiento = beneficiarioViewModeld.FECHANACIMIENTO;
            decimal codTipoDiscapacidad = beneficiarioViewModeld.CODTIPODISCAPACIDAD;
            // Codes 5 and 6 are the document types barred for relationships 1 and 7.
            decimal[] TIPO_DOCUMENTOCORTO = { 5, 6 };
            decimal[] PARENTESCO_LARGO = { 1, 7 };
            var numDocumentoRef = "";

            using (NovedadPrc novedadPrc = new NovedadPrc(Motor))
            {
                var novedad = novedadPrc.Seleccionar(beneficiarioViewModeld.CODNOVEDAD);
                numDocumentoRef = novedad.NUMERODOCUMENTOREF;

                //Obtener el empleado a crear segun el parametro si apunta al RefTraer
                if (Motor.LeerConfiguracion(6425, "S") == "S") codTitular = decimal.Parse(numDocumentoRef);

                // Validar exedente de edad segun el tipo de documento (6 == Registro Civil)
                if (beneficiarioViewModeld.TIPODOCUMENTO == 6 && beneficiarioViewModeld.FECHANACIMIENTO.AddYears(7) < DateTime.Today)
                    throw new ApplicationException("La edad máxima para este Tipo de Documento es 7 años.");

                // Relationship 8 requires the court ruling flag to be exactly "S".
                if (codParentesco == 8 && falloJudicial != "S") throw new ApplicationException("Si el parentesco es Otro, el Fallo Judicial es obligatorio.");

                // The residence city's country name must contain "COLOMBIA"; the match is a
                // case-sensitive substring test.
                var pais = novedadPrc.TraerPaisXCiudad(beneficiarioViewModeld.CODCIUDADRESIDENCIA);

                if (!pais.Contains("COLOMBIA"))
                    throw new ApplicationException("La Ciudad de Residencia debe pertenecer al territorio Colombiano");

                // Relationship 5 cannot use disability type 4.
                if (codParentesco == 5 && codTipoDiscapacidad == 4)
                    throw new ApplicationException("El campo Tipo Discapacidad no puede ser 'Sin Discapacidad' para este parentesco.");

                // Disability type 4 and grade 1 must go together: any other type with grade 1, or
                // grade other than 1 with type 4, is rejected.
                if (codTipoDiscapacidad != 4 && beneficiarioViewModeld.CODGRADODISCAPACIDAD == 1)
                    throw new ApplicationException("Si selecciona un Tipo Discapacidad, el Grado Discapacidad no puede ser 'Ningún grado de discapacidad'.");
                if (beneficiarioViewModeld.CODGRADODISCAPACIDAD != 1 && codTipoDiscapacidad == 4)
                    throw new ApplicationException("Si selecciona un Grado Discapacidad, el Tipo Discapacidad no puede ser 'Sin Discapacidad'.");
                // With a court ruling the ruling date and start date are required, and the method
                // returns early, skipping the remaining document, age and repetition rules.
                if (falloJudicial == "S")
                {
                    if (!beneficiarioViewModeld.FECHAFALLO.HasValue || !beneficiarioViewModeld.FECHAINICIAL.HasValue)
                        throw new ApplicationException("Los campos Fecha Fallo y Fecha Inicial son obligatorios.");

                    return;
                }

                // Relationships 1 and 7 require an adult document and at least 18 years of age.
                if (PARENTESCO_LARGO.Contains(codParentesco) && TIPO_DOCUMENTOCORTO.Contains(beneficiarioViewModeld.TIPODOCUMENTO))
                    throw new ApplicationException("El Tipo de Documento no puede ser Tarjeta de Identidad ni Registro Civil para este parentesco.");

                if (PARENTESCO_LARGO.Contains(beneficiarioViewModeld.CODPARENTESCO) && beneficiarioViewModeld.FECHANACIMIENTO.AddYears(18) > DateTime.Today)
                    throw new ApplicationException("La edad mínima para este Parentesco es 18 años.");

                // Validar informacion proveniente de PARENTESCOCONFIGURACION
                var parentescoConfiguracion = novedadPrc.SeleccionarParentescoConfiguracion(codParentesco);

                // Without a configuration row for the relationship, no repetition or maximum age
                // rule applies.
                if (parentescoConfiguracion == null)
                    return;

                // When the relationship cannot repeat, both an in-process novedad and an existing
                // affiliate with that relationship block the request.
                if (parentescoConfiguracion.SEPUEDEREPETIR == "N")
                {
                    // Validar novedad del parentesco
                    List<Novedad_MFM> novedades = novedadPrc.SeleccionarXParentesco(codEmpleado, codParentesco);
                    if (novedades.Count > 0) throw new ApplicationException("Ya está en proceso una novedad similar para el mismo parentesco");

                    // Validar afiliado del parentesco
                    List<Afiliado_MFM> afiliados = _afiliadoBD.SeleccionarXParentesco(codTitular.ToString(), codParentesco);
                    if (afiliados.Count > 0) throw new ApplicationException("Ya existe un afiliado para el mismo parentesco");
                }
                else if (codParentesco == 7)
                {
                    // Validar afiliado del parentesco
                    List<Afiliado_MFM> afiliados = _afiliadoBD.SeleccionarXParentesco(codTitular.ToString(), codParentesco);
                    if (afiliados.Count >= 2) throw new ApplicationException("Para este parentesco el número máximo de beneficiarios es 2");

                    // Validar novedad del parentesco
                    List<Novedad_MFM> novedades = novedadPrc.SeleccionarXParentesco(codEmpleado, codParentesco);
                    if (novedades.Count > 0) throw new ApplicationException("Ya está en proceso una novedad similar para el mismo parentesco");
                }

                // Maximum age is configured in months; for example 6 months is reported as 6
                // mes(es), while 30 months is reported as 2 año(s), because 30 divided by 12 is
                // truncated.
                if (parentescoConfiguracion.VALIDAEDAD == "S" && parentescoConfiguracion.EDADMAXIMAENMESES.HasValue)
                {
                    DateTime fecha = fechaNacimiento.AddMonths((int)parentescoConfiguracion.EDADMAXIMAENMESES.Value);
                    // Compares against the current date and time, so the limit is passed as soon
                    // as today reaches birth plus the configured months.
                    if (DateTime.Now > fecha)
                    {
                        if (parentescoConfiguracion.EDADMAXIMAENMESES.Value < 12)
                            throw new ApplicationException(string.Format("Se supera la edad requerida para este parentesco. Edad requerida: {0} mes(es)", (int)parentescoConfiguracion.EDADMAXIMAENMESES.Value));

                        else
                            throw new ApplicationException(string.Format("Se supera la edad requerida para este parentesco. Edad requerida: {0} año(s)", (int)(parentescoConfiguracion.EDADMAXIMAENMESES.Value / 12)));

                    }
                }
                else
                {
                    // Used when the configuration does not validate age or has no month limit;
                    // only a person over 120 years is rejected.
                    if (fechaNacimiento.AddYears(120) < DateTime.Today) throw new ApplicationException("Se supera la edad requerida para esta afiliación. El beneficiario no puede ser mayor a 120 años");
                }
            }

        }

        /// <summary>
        /// Collects the names of all mandatory documents without a path and reports them in one
        /// message joined with ", ".
        /// </summary>
        private void ValidarDocumentos(decimal codNovedad)
        {
            using (NovedadDocumentoPrc novedadDocumentoPrc = new NovedadDocumentoPrc(Motor))
            {
                // Obtener documentos de la novedad que no se han guardado
                List<NovedadDocumento> novedades = novedadDocumentoPrc.CargarDocumentos(codNovedad);
                // A document counts as missing when EsObligatorio is "S" and Ruta is null or
                // empty.
                var documentosVacios = novedades.FindAll(f => f.EsObligatorio == "S" && string.IsNullOrEmpty(f.Ruta)).Select(s => s.TipoDocumento).ToArray();

                if (documentosVacios.Count() > 0) throw new ApplicationException(string.Format("Documento son obligatorio {0}", string.Join(", ", documentosVacios)));
            }
        }

        private void ValidarGradoDiscapacidad(decimal codTipoDiscapacidad, decimal codGradoDiscapacidad)
        {
            if (codTipoDiscapacidad != 4 && (codGradoDiscapacidad == 1 || codGradoDiscapacidad == 0))
                throw new ApplicationException("Si selecciona un Tipo Discapacidad, el Grado Discapacidad no puede ser 'Ningún grado de discapacidad.");
        }

        /// <summary>
        /// Requires the documents configured for the pair of novedad type and relationship, plus
        /// the court ruling documents when a ruling is declared.
        /// </summary>
        private void ValidarDocumentosXParentesco(BeneficiarioViewModel beneficiarioViewModel)
        {
            string confDocumentoObliagtorioXParentesco = "";
            List<string> listaDocsXParentesco = new List<string>();
            using (NovedadDocumentoPrc novedadDocumentoPrc = new NovedadDocumentoPrc(Motor))
            {
                // Obtener documentos de la novedad que no se han guardado
                List<NovedadDocumento> novedades = novedadDocumentoPrc.CargarDocumentos(beneficiarioViewModel.CODNOVEDAD);

                using (NovedadPrc novedadPrc = new NovedadPrc(Motor))
                {
                    //Obtener Sub Tipo Novedad
                    var novedad = novedadPrc.Seleccionar(beneficiarioViewModel.CODNOVEDAD);
                    // Configuration key is the novedad type and relationship joined by a dash, for
                    // example type 3 and relationship 7 give "3-7".
                    string codTipoNovXPar = $"{novedad.CODTIPONOVEDAD}-{beneficiarioViewModel.CODPARENTESCO}";

                    //Obtener Documentos Obligatorios Según Parentesco
                    confDocumentoObliagtorioXParentesco = novedadPrc.TraerConfiguracionDocXParentesco("DOCOBLXPAR", codTipoNovXPar);

                    // With a ruling, the ruling documents are appended after a comma; if the
                    // relationship list is empty this leaves a leading empty entry that matches no
                    // document code.
                    if (beneficiarioViewModel.FALLOJUDICIAL.Equals("S"))
                    {
                        var confDocFallo = novedadPrc.TraerConfiguracionDocXParentesco("DOCFALLOJUDICIAL", "S");
                        confDocumentoObliagtorioXParentesco = confDocumentoObliagtorioXParentesco + "," + confDocFallo;
                    }

                    // No configured documents, or no document list, means nothing to check.
                    if (novedades == null || String.IsNullOrEmpty(confDocumentoObliagtorioXParentesco))
                        return;

                    // The configuration is a comma-separated list of document type codes compared
                    // as text; for example "10,12" becomes the entries "10" and "12".
                    if (confDocumentoObliagtorioXParentesco != null) listaDocsXParentesco = confDocumentoObliagtorioXParentesco.Split(',').ToList();

                    //Validar si Todos los Documentos Obligatorios de ese Parentesco están cargados
                    var docsXParentescoValidos = novedades.FindAll(f => listaDocsXParentesco.Contains(f.CodTipoDocumento.ToString()) && string.IsNullOrEmpty(f.Ruta)).Select(s => s.TipoDocumento).ToArray();
                    if (docsXParentescoValidos.Count() > 0) throw new ApplicationException(string.Format("Documentos obligatorios para este parentesco: {0}", string.Join(", ", docsXParentescoValidos)));
                }
            }
        }

        /// <summary>
        /// Runs first in the chain and blocks mixing a parent beneficiary with other relationships
        /// under the same titular.
        /// </summary>
        private void ValidarContieneBeneficiario(BeneficiarioViewModel beneficiarioViewModel)
        {
            var codEmpleado = beneficiarioViewModel.CODEMPLEADO;
            string numeroDocumentoRef = "";
            //Obtener Numero de documento ref
            using (NovedadPrc novedadPrc = new NovedadPrc(Motor))
            {
                var novedad = novedadPrc.Seleccionar(beneficiarioViewModel.CODNOVEDAD);
                numeroDocumentoRef = novedad.NUMERODOCUMENTOREF;

                //Obtener el empleado a crear segun el parametro si apunta al RefTraer
                if (Motor.LeerConfiguracion(6425, "S") == "S") codEmpleado = decimal.Parse(numeroDocumentoRef);
            }

            //Validar si el cotizante que esta afiliando es menor de edad y tiene hijos mayores de edad activos
            int contadorAfiliados = 0;
            // A null list means no affiliates to compare, so the check passes.
            var lstAfiliados = _afiliadoBD.ListaAfiliados(codEmpleado);
            if (lstAfiliados != null)
            {
                // Relationship 7 is compared as a decimal literal; adding it is rejected when any
                // affiliate of another relationship is listed, active or not.
                if (beneficiarioViewModel.CODPARENTESCO.Equals(7m))
                {
                    contadorAfiliados = lstAfiliados.Where(x => x.CODPARENTESCO != 7).Count();

                    if (contadorAfiliados > 0)
                        throw new ApplicationException($"Está intentando ingresar Padre o Madre como Beneficiario y tiene Beneficiarios Registrados en Estado Activo.");
                }
                else
                {
                    // For other relationships, only active affiliates with relationship 7 and
                    // affiliate type 2 block the request.
                    contadorAfiliados = lstAfiliados.Where(x => x.CODPARENTESCO == 7 && x.CODTIPOAFILIADO == 2 && x.ACTIVO == "1").Count();

                    if (contadorAfiliados > 0)
                    {
                        // The rejection text comes from MENSAJE_TPE under key MSJEBENPC rather
                        // than from a literal.
                        var msjeBenPadreMadre = Motor.LeerEscalar(
                                    "SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("MSJEBENPC"),
                                    "Configurar mensaje").ToString();

                        throw new ApplicationException(msjeBenPadreMadre);
                    }
                }
            }
        }
        #endregion VALIDACION BENEFICIARIO
        #endregion VALIDACIONES
    }
}
