/*
 * Builds, validates and submits beneficiary novedades. The CargarAfiliado variants and
 * CargarAfiliadoTerminacionLab fill a NovedadViewModel from an afiliado record, the
 * process-novedad row and three MENSAJE_TPE texts, and ConsultarNovedad maps a stored novedad back
 * into that model. NovedadBeneficiario runs the private validators in a fixed order, may call
 * RegistraduriaServicioPrc, then writes a Novedad_MFM through NovedadPrc.TransaccionSiguientePaso;
 * for tpnov it also runs interoperability and the labour-protection update. Each method with an
 * Api or API suffix reads the UsaBDFOMAG app setting and either calls its local twin or posts to
 * the ApiFM endpoint, blocking until the answer arrives. Configuration 6425 switches the employee
 * key to the novedad's NUMERODOCUMENTOREF wherever it is read.
 */
using EvbeLio.FM.Modelo;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using static EVROLIN.HG.Proceso.ClienteHttp.ClienteApiGALBEDEX;
using EvbeLio.SS.Modelo;
using Newtonsoft.Json;
using Novedad_MFM = FendaNo.Modelo.FM.Novedad_MFM;
using ProcesoNovedad_MFM = FendaNo.Modelo.Particular.FM.ProcesoNovedad_MFM;
using NovedadDocumento = FendaNo.Modelo.FM.NovedadDocumento;
using EnumEstadoPaso = EvbeLio.FM.Modelo.EnumEstadoPaso;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Clase para los procesos de beneficiario novedad
    /// </summary>
    public class BeneficiarioNovedadPrc : BasePrc
    {
        #region Private

        /// <summary>
        /// Instancia de BD de afiliado
        /// </summary>
        private readonly AfiliadoBD _afiliadoBD;

        /// <summary>
        /// Variable de conexion a la api
        /// </summary>
        private readonly EvbeLio.HG.Modelo.Conexion_MH _conexionApi;
        #endregion Private

        #region Constructores

        /// <summary>
        /// Constructor de clase BeneficiarioNovedadPrc
        /// </summary>
        /// <param name="MotorBD">Conexion BD</param>
        public BeneficiarioNovedadPrc(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            // Built on the same Motor as the base class, so afiliado queries made by the
            // validators run on this instance's connection. It is disposed in Dispose and used by
            // every method except ActualizarProteccionLaboralMP, which builds its own because its
            // motor can differ.
            _afiliadoBD = new AfiliadoBD(Motor);
            // Resolved once here and passed to every ConsumirApiFM call. It is resolved even when
            // UsaBDFOMAG is "S" and every call stays local. Dispose does not release it.
            _conexionApi = ClienteApiGALBEDEX.ConexionApi(Motor);
        }
        #endregion Constructores

        #region IDisposable

        /// <summary>
        /// Elimina de la memoria la clase BeneficiarioNovedadPrc
        /// </summary>
        /// <param name="disposing">Indica si se libera o no memoria</param>
        protected override void Dispose(bool disposing)
        {
            // Only managed disposal (disposing true) releases _afiliadoBD; the base implementation
            // is called last in both cases.
            if (disposing)
            {
                _afiliadoBD.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion IDisposable

        #region Publicos

        /// <summary>
        /// Cargar los datos del afiliado
        /// </summary>
        /// <param name="codProcesoNovedad">codigo del proceso de la novedad</param>
        /// <returns>datos del afiliado de la novedad</returns>
        public NovedadViewModel CargarAfiliado(decimal codProcesoNovedad)
        {
            // Returns a model holding only the novedad keys and the three MENSAJE_TPE texts.
            // Afiliado fields stay at their defaults, unlike the overloads that load an existing
            // afiliado.
            var novedadViewModel = new NovedadViewModel();

            using (var procesoNovedadPrc = new ProcesoNovedadPrc(Motor))
            {
                // The process row supplies CODNOVEDAD. The codProcesoNovedad argument is copied
                // back into the model so that NovedadBeneficiario can later pass it to
                // TransaccionSiguientePaso for the same process.
                var novedadMinisterio = procesoNovedadPrc.Seleccionar(codProcesoNovedad);

                novedadViewModel.CODNOVEDAD = novedadMinisterio.CODNOVEDAD;
                novedadViewModel.CODPROCESONOVEDAD = codProcesoNovedad;

                // Each text is read by its CODMENSAJE, wrapped by Motor.Sql.Cadena before being
                // concatenated into the query. The same three reads repeat in every loader, so a
                // changed message code must be updated in each of them.
                novedadViewModel.DECLAROTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIDEC"), "Configurar mensaje").ToString();
                novedadViewModel.AUTORIZATEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIAUT"), "Configurar mensaje").ToString();
                novedadViewModel.ESCERTIFICADODISCAPACIDADTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("ESCERDIS"), "Configurar mensaje").ToString();

            }

            return novedadViewModel;
        }

        /// <summary>
        /// Cargar datos del afiliado existente
        /// </summary>
        /// <param name="codProcesoNovedad">Codigo del proceso de la novedad</param>
        /// <param name="codEmpleado">Codigo Empleado</param>
        /// <param name="codAfiliado">Codigo Afiliado</param>
        /// <returns>objeto tipo NovedadViewModel</returns>
        public NovedadViewModel CargarAfiliado(decimal codProcesoNovedad, decimal codEmpleado, decimal codAfiliado)
        {
            var novedadViewModel = new NovedadViewModel();

            // Stays empty unless configuration 6425 is "S". In that case it takes the novedad's
            // NUMERODOCUMENTOREF, which replaces codEmpleado as the key for loading the afiliado.
            var numeroDocumento = "";
            if (Motor.LeerConfiguracion(6425, "S") == "S")
            {
                using (var procesoNovedadPrc = new ProcesoNovedadPrc(Motor))
                {
                    // Goes from process to novedad: the process row gives CODNOVEDAD, and the
                    // novedad row gives the reference document.
                    decimal CODNOVEDAD = procesoNovedadPrc.Seleccionar(codProcesoNovedad).CODNOVEDAD;

                    using (var novedadPrc = new NovedadPrc(Motor))
                    {
                        numeroDocumento = novedadPrc.Seleccionar(CODNOVEDAD).NUMERODOCUMENTOREF;
                    }
                }

            }
            Afiliado_MFM afiliado = null;
            using (AfiliadoPrc afiliadoPrc = new AfiliadoPrc(this.Motor))
            {
                // With the flag on, the reference document is parsed with decimal.Parse. A blank
                // or non-numeric NUMERODOCUMENTOREF throws FormatException before any afiliado is
                // loaded.
                if (Motor.LeerConfiguracion(6425, "S") == "S")
                    afiliado = afiliadoPrc.CargarAfiliado(decimal.Parse(numeroDocumento), codAfiliado);
                else
                    afiliado = afiliadoPrc.CargarAfiliado(codEmpleado, codAfiliado);

                // Nullable afiliado fields are flattened: a missing birth date becomes
                // DateTime.MinValue and missing codes become 0. Callers therefore cannot tell an
                // unset code from code 0.
                novedadViewModel.TIPODOCUMENTO = afiliado.CODTIPODOCUMENTO;
                novedadViewModel.NUMERODOCUMENTO = afiliado.NUMERODOCUMENTO;
                novedadViewModel.FECHANACIMIENTO = (afiliado.FECHANACIMIENTO != null ? afiliado.FECHANACIMIENTO.Value : DateTime.MinValue);
                novedadViewModel.CODSEXO = afiliado.CODSEXO;
                novedadViewModel.CODPARENTESCO = (afiliado.CODPARENTESCO != null ? afiliado.CODPARENTESCO.Value : 0);
                novedadViewModel.CODCIUDADNACIMIENTO = (afiliado.CODCIUDADNACIMIENTO != null ? afiliado.CODCIUDADNACIMIENTO.Value : 0);
                novedadViewModel.TELEFONO = afiliado.TELEFONO;
                novedadViewModel.CELULAR = afiliado.CELULAR;
                novedadViewModel.DIRECCIONCOMPLETA = afiliado.DIRECCION;
                novedadViewModel.GRUPOSANGUINEO = afiliado.GRUPOSANGUINEO;
                novedadViewModel.CODCIUDADRESIDENCIA = (afiliado.CODCIUDADRESIDENCIA != null ? afiliado.CODCIUDADRESIDENCIA.Value : 0);
                novedadViewModel.NOMBRE1 = afiliado.NOMBRE1;
                novedadViewModel.NOMBRE2 = afiliado.NOMBRE2;
                novedadViewModel.APELLIDO1 = afiliado.APELLIDO1;
                novedadViewModel.APELLIDO2 = afiliado.APELLIDO2;
                novedadViewModel.ESTADOCIVIL = (afiliado.CODESTADOCIVIL != null ? afiliado.CODESTADOCIVIL.Value : 0);
                novedadViewModel.EMAIL = afiliado.EMAIL;
                // VERIFICAEMAIL starts equal to EMAIL, so the equality rule in
                // ValidarInsertarNovedad passes unless the user edits only one of the two fields.
                novedadViewModel.VERIFICAEMAIL = afiliado.EMAIL;
                novedadViewModel.CODTIPODISCAPACIDAD = (afiliado.CODTIPODISCAPACIDAD != null ? afiliado.CODTIPODISCAPACIDAD.Value : 0);
                novedadViewModel.CODGRADODISCAPACIDAD = (afiliado.CODGRADODISCAPACIDAD != null ? afiliado.CODGRADODISCAPACIDAD.Value : 0);
                novedadViewModel.CODTIPOAFILIADO = afiliado.CODTIPOAFILIADO;

            }

            using (ProcesoNovedadPrc procesoNovedadPrc = new ProcesoNovedadPrc(Motor))
            {
                // The process row is read again here, even when the flag branch above already read
                // it, to fill the novedad keys and messages after the afiliado data.
                ProcesoNovedad_MFM procesoNovedad = procesoNovedadPrc.Seleccionar(codProcesoNovedad);

                novedadViewModel.CODNOVEDAD = procesoNovedad.CODNOVEDAD;
                novedadViewModel.CODPROCESONOVEDAD = codProcesoNovedad;
                novedadViewModel.DECLAROTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIDEC"), "Configurar mensaje").ToString();
                novedadViewModel.AUTORIZATEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIAUT"), "Configurar mensaje").ToString();
                novedadViewModel.ESCERTIFICADODISCAPACIDADTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("ESCERDIS"), "Configurar mensaje").ToString();

                using (NovedadPrc novedadPrc = new NovedadPrc(Motor))
                {
                    // Status, return reason and any requested new document come from the stored
                    // novedad. A form reloaded for an existing novedad therefore shows its current
                    // state and the new document already entered.
                    Novedad_MFM novedad = novedadPrc.Seleccionar(procesoNovedad.CODNOVEDAD);
                    novedadViewModel.CODESTADONOVEDAD = novedad.CODESTADONOVEDAD;
                    novedadViewModel.CODMOTIVODEVOLUCION = novedad.CODMOTIVODEVOLUCION;
                    novedadViewModel.MOTIVODEVOLUCIONDESCRIPCION = novedad.MOTIVODEVOLUCIONDESCRIPCION;
                    novedadViewModel.NUEVONUMERODOCUMENTO = novedad.NUEVONUMERODOCUMENTO;
                    novedadViewModel.NUEVOTIPODOCUMENTO = novedad.NUEVOCODTIPODOCUMENTO;
                }

            }

            return novedadViewModel;
        }

        /// <summary>
        /// Cargar datos del afiliado existente por numero de documento
        /// </summary>
        /// <param name="codProcesoNovedad">Codigo del proceso de la novedad</param>
        /// <param name="numeroDocumento">Número de documento</param>
        /// <param name="codTipoDocumento">Codigo del tipo documento</param>
        /// <returns>objeto tipo NovedadViewModel</returns>
        public NovedadViewModel CargarAfiliado(decimal codProcesoNovedad, string numeroDocumento, decimal codTipoDocumento)
        {
            var novedadViewModel = new NovedadViewModel();

            // Marks the model as editing an afiliado found by document; the other loaders leave
            // ESEDITAR at its default.
            novedadViewModel.ESEDITAR = true;

            using (AfiliadoPrc afiliadoPrc = new AfiliadoPrc(this.Motor))
            {
                // Looks up by document type and number rather than by employee. A null result
                // becomes an ApplicationException naming the document.
                Afiliado_MFM afiliado = afiliadoPrc.Seleccionar(codTipoDocumento, numeroDocumento);

                if (afiliado == null)
                    throw new ApplicationException("No existe el afiliado con el número de documento " + numeroDocumento + ".");

                // Guards run before anything is copied. An active afiliado of type 1 is refused
                // unless its document equals the logged-in user's (Motor.Certificado.Usuario). Any
                // afiliado of type 2 is refused whatever its state.
                if (afiliado.ACTIVO == "1" && afiliado.NUMERODOCUMENTO != Motor.Certificado.Usuario && afiliado.CODTIPOAFILIADO == 1)
                    throw new ApplicationException("Esta novedad no aplica para Cotizantes en estado Activo.");

                if (afiliado.CODTIPOAFILIADO == 2)
                    throw new ApplicationException("El tipo de afiliación y el nuevo tipo de afiliación, no deben ser iguales.");

                novedadViewModel.TIPODOCUMENTO = afiliado.CODTIPODOCUMENTO;
                novedadViewModel.NUMERODOCUMENTO = afiliado.NUMERODOCUMENTO;
                novedadViewModel.FECHANACIMIENTO = (afiliado.FECHANACIMIENTO != null ? afiliado.FECHANACIMIENTO.Value : DateTime.MinValue);
                novedadViewModel.CODSEXO = afiliado.CODSEXO;
                novedadViewModel.CODPARENTESCO = (afiliado.CODPARENTESCO != null ? afiliado.CODPARENTESCO.Value : 0);
                novedadViewModel.CODCIUDADNACIMIENTO = (afiliado.CODCIUDADNACIMIENTO != null ? afiliado.CODCIUDADNACIMIENTO.Value : 0);
                novedadViewModel.TELEFONO = afiliado.TELEFONO;
                novedadViewModel.CELULAR = afiliado.CELULAR;
                novedadViewModel.DIRECCIONCOMPLETA = afiliado.DIRECCION;
                novedadViewModel.GRUPOSANGUINEO = afiliado.GRUPOSANGUINEO;
                novedadViewModel.CODCIUDADRESIDENCIA = (afiliado.CODCIUDADRESIDENCIA != null ? afiliado.CODCIUDADRESIDENCIA.Value : 0);
                novedadViewModel.NOMBRE1 = afiliado.NOMBRE1;
                novedadViewModel.NOMBRE2 = afiliado.NOMBRE2;
                novedadViewModel.APELLIDO1 = afiliado.APELLIDO1;
                novedadViewModel.APELLIDO2 = afiliado.APELLIDO2;
                novedadViewModel.ESTADOCIVIL = (afiliado.CODESTADOCIVIL != null ? afiliado.CODESTADOCIVIL.Value : 0);
                novedadViewModel.EMAIL = afiliado.EMAIL;
                novedadViewModel.VERIFICAEMAIL = afiliado.EMAIL;
                novedadViewModel.CODTIPODISCAPACIDAD = (afiliado.CODTIPODISCAPACIDAD != null ? afiliado.CODTIPODISCAPACIDAD.Value : 0);
                novedadViewModel.CODGRADODISCAPACIDAD = (afiliado.CODGRADODISCAPACIDAD != null ? afiliado.CODGRADODISCAPACIDAD.Value : 0);
                // Joins the name parts with single spaces and keeps the separators when a part is
                // empty. For example, NOMBRE1 "X", NOMBRE2 null, APELLIDO1 "Y" and APELLIDO2 null
                // give "X  Y ", with a double space and a trailing space.
                novedadViewModel.NOMBREEMPLEADO = novedadViewModel.NOMBRE1 + " " + ((!string.IsNullOrEmpty(novedadViewModel.NOMBRE2)) ? novedadViewModel.NOMBRE2 : string.Empty) + " " + novedadViewModel.APELLIDO1 + " " + ((!string.IsNullOrEmpty(novedadViewModel.APELLIDO2)) ? novedadViewModel.APELLIDO2 : string.Empty);
                novedadViewModel.CODTIPOAFILIADO = afiliado.CODTIPOAFILIADO;
            }

            using (var procesoNovedadPrc = new ProcesoNovedadPrc(this.Motor))
            {
                // Same process lookup and message reads as the other loaders, done after the
                // afiliado guards so a refused afiliado triggers no further queries.
                var procesoNovedad = procesoNovedadPrc.Seleccionar(codProcesoNovedad);

                novedadViewModel.CODNOVEDAD = procesoNovedad.CODNOVEDAD;
                novedadViewModel.CODPROCESONOVEDAD = codProcesoNovedad;

                novedadViewModel.DECLAROTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIDEC"), "Configurar mensaje").ToString();
                novedadViewModel.AUTORIZATEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIAUT"), "Configurar mensaje").ToString();
                novedadViewModel.ESCERTIFICADODISCAPACIDADTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("ESCERDIS"), "Configurar mensaje").ToString();

            }

            return novedadViewModel;
        }

        /// <summary>
        /// Método para crear una novedad y dejar los datos del beneficiario ingresados
        /// </summary>
        /// <param name="novedadViewModel">Objeto tipo NovedadViewModel</param>
        /// <param name="retiro">Indica si el proceso se está realizando en la pensión o en el componente</param>
        /// <param name="tpnov">Indica si el proceso es por transacción única de novedades</param>
        /// <returns>Si se creó la novedad</returns>
        public bool NovedadBeneficiario(NovedadViewModel novedadViewModel, bool retiro = true, bool tpnov = false)
        {
            // Validation runs before anything is written, and each validator throws
            // ApplicationException at the first broken rule. ValidarInsertarNovedad goes first;
            // then both city codes must pass ValidarCiudad, and every mandatory attachment must
            // have a path.
            ValidarInsertarNovedad(novedadViewModel);
            ValidarCiudad(novedadViewModel.CODCIUDADNACIMIENTO);
            ValidarCiudad(novedadViewModel.CODCIUDADRESIDENCIA);
            ValidarDocumentos(novedadViewModel.CODNOVEDAD);
            // ValidarParentesco runs only when retiro is true, which is its default. The
            // per-relationship document check on the next line runs in every case.
            if (retiro)
            {
                ValidarParentesco(novedadViewModel);
            }
            ValidarDocumentosXParentesco(novedadViewModel);
            // RNEC_AFILIACION defaults to "N", so the lookup below is off unless configured.
            // RNEC_TNHAB is a comma list parsed to decimals; the default "1,3" gives [1, 3]. A
            // blank or non-numeric entry makes decimal.Parse throw FormatException before the
            // novedad is written.
            var esRNEC = Motor.LeerConfiguracion2("RNEC_AFILIACION", "N") == "S";
            var tiposNHAB = Motor.LeerConfiguracion2("RNEC_TNHAB", "1,3").Split(',').Select(decimal.Parse).ToList();
            // The lookup runs only when the flag is on, the new document type is 1 and
            // CODAFILIACIONNOVEDAD is in the RNEC_TNHAB list. With the default list, 3 qualifies
            // and 2 does not.
            if (esRNEC && novedadViewModel.NUEVOTIPODOCUMENTO == 1 && tiposNHAB.Contains(novedadViewModel.CODAFILIACIONNOVEDAD ))
            {
                // Only HttpRequestException is caught. A network failure is recorded and the
                // novedad proceeds, while any other exception from the lookup stops
                // NovedadBeneficiario before the save.
                try
                {
                    using (RegistraduriaServicioPrc registraduriaServicePrc = new RegistraduriaServicioPrc(this.Motor))
                    {
                        registraduriaServicePrc.ConsultaRegistraduriaIndividual(novedadViewModel.NUEVONUMERODOCUMENTO, false, true);
                    }

                }
                catch (HttpRequestException ex)
                {
                    // Records the exception message through Motor.Auditoria.Pista with the fixed
                    // codes "HG", "1172" and "E", then falls through to saving the novedad.
                    Motor.Auditoria.Pista("HG", "1172", "E", ex.Message);
                }
            }

            using (NovedadPrc novedadPrc = new NovedadPrc(this.Motor))
            {
                // Maps the model onto the stored novedad. CAMBIODOCUMENTO becomes "1"/"0",
                // ESCERTIFICADODISCAPACIDAD becomes "S"/"N", and CODMOTIVORETIRO is stored as
                // CODMOTIVORETIROBENEFICIARIO. Names are upper-cased with the invariant culture.
                // NOMBRE1 and APELLIDO1 must be non-null, since ToUpperInvariant is called on them
                // directly; NOMBRE2 and APELLIDO2 may be null through the ?. operator.
                var novedad = new Novedad_MFM()
                {
                    CODNOVEDAD = novedadViewModel.CODNOVEDAD,
                    CAMBIODOCUMENTO = (novedadViewModel.CAMBIODOCUMENTO) ? "1" : "0",
                    NUEVOCODTIPODOCUMENTO = novedadViewModel.NUEVOTIPODOCUMENTO,
                    NUEVONUMERODOCUMENTO = novedadViewModel.NUEVONUMERODOCUMENTO,
                    CODTIPODOCUMENTO = novedadViewModel.TIPODOCUMENTO,
                    NUMERODOCUMENTO = novedadViewModel.NUMERODOCUMENTO,
                    FECHANACIMIENTO = novedadViewModel.FECHANACIMIENTO,
                    CODCIUDADNACIMIENTO = novedadViewModel.CODCIUDADNACIMIENTO,
                    CODPARENTESCO = novedadViewModel.CODPARENTESCO,
                    TELEFONO = novedadViewModel.TELEFONO,
                    CELULAR = novedadViewModel.CELULAR,
                    DIRECCION = novedadViewModel.DIRECCIONCOMPLETA,
                    GRUPOSANGUINEO = novedadViewModel.GRUPOSANGUINEO,
                    CODCIUDADRESIDENCIA = novedadViewModel.CODCIUDADRESIDENCIA,
                    EMAIL = novedadViewModel.EMAIL,
                    NOMBRE1 = novedadViewModel.NOMBRE1.ToUpperInvariant(),
                    NOMBRE2 = novedadViewModel.NOMBRE2?.ToUpperInvariant(),
                    APELLIDO1 = novedadViewModel.APELLIDO1.ToUpperInvariant(),
                    APELLIDO2 = novedadViewModel.APELLIDO2?.ToUpperInvariant(),
                    CODESTADOCIVIL = novedadViewModel.ESTADOCIVIL,
                    CODSEXO = novedadViewModel.CODSEXO,
                    CODTIPODISCAPACIDAD = novedadViewModel.CODTIPODISCAPACIDAD,
                    CODGRADODISCAPACIDAD = novedadViewModel.CODGRADODISCAPACIDAD,
                    FALLOJUDICIAL = novedadViewModel.FALLOJUDICIAL,
                    NUMEROFALLO = novedadViewModel.NUMEROFALLO,
                    FECHAFALLO = novedadViewModel.FECHAFALLO,
                    CODTERCERO = novedadViewModel.CODTERCERO,
                    FECHAINICIAL = novedadViewModel.FECHAINICIAL,
                    FECHAFINAL = novedadViewModel.FECHAFINAL,
                    CODTIPOFALLO = novedadViewModel.CODTIPOFALLO,
                    ESCERTIFICADODISCAPACIDAD = (novedadViewModel.ESCERTIFICADODISCAPACIDAD) ? "S" : "N",
                    FECHAEFECTIVARETIRO = novedadViewModel.FECHAEFECTIVARETIRO,
                    CODMOTIVORETIROBENEFICIARIO = novedadViewModel.CODMOTIVORETIRO,
                    CODTIPOAFILIADO = novedadViewModel.CODTIPOAFILIADO,
                    NUEVOCODTIPOAFILIADO = novedadViewModel.NUEVOCODTIPOAFILIADO
                };

                // Saves the novedad and marks the current process step as Realizado in one call,
                // forwarding tpnov unchanged. The tpnov work below runs after this call has
                // returned, so an exception there reaches the caller after the step was already
                // submitted.
                novedadPrc.TransaccionSiguientePaso(novedad.CODNOVEDAD, novedadViewModel.CODPROCESONOVEDAD, EnumEstadoPaso.Realizado, novedad, tpnov);

                if (tpnov)
                {
                    // Created outside a using block. The finally clause disposes it whether
                    // interoperability and the protection update succeed or throw.
                    CotizantePrc cot = new CotizantePrc(Motor);
                    try
                    {
                        // Runs the async call on the thread pool and blocks on it with
                        // GetAwaiter().GetResult(). This keeps the continuation off the caller's
                        // synchronization context and rethrows the original exception rather than
                        // an AggregateException. The value 24 is passed to
                        // InteroperabilidadNovedad as it stands.
                        Task.Run(async () =>
                        {
                            await cot.InteroperabilidadNovedad(novedadViewModel, 24);
                        }).GetAwaiter().GetResult();

                        // ACTCONFHOS_VERSION "2" routes the labour-protection update through
                        // AfiliadoMAPrc.AfiliadoTFMMultiinsercion, which receives
                        // ActualizarProteccionLaboralMP as the delegate to run. Any other value,
                        // including the default "1", applies the same logic directly through
                        // _afiliadoBD.
                        if (Motor.LeerConfiguracion2EF("ACTCONFHOS_VERSION", "1") == "2")
                        {
                            using (AfiliadoMAPrc afiliadoMAPrc = new AfiliadoMAPrc(Motor))
                            {
                                // The envelope's Modelo carries only the beneficiary's document
                                // number. It also sets codTipoNovedad to 23, no
                                // respuestaConsultaAfiliado and CantDiasProtPensionado 0.
                                ClaseAfiliacionMultiplataforma<Afiliado_MFM> clase = new ClaseAfiliacionMultiplataforma<Afiliado_MFM>
                                {
                                    Modelo = new Afiliado_MFM
                                    {
                                        NUMERODOCUMENTO = novedadViewModel.NUMERODOCUMENTO
                                    },
                                    codTipoNovedad = 23,
                                    respuestaConsultaAfiliado = null,
                                    CantDiasProtPensionado = 0
                                };

                                afiliadoMAPrc.AfiliadoTFMMultiinsercion(Motor, ActualizarProteccionLaboralMP, clase, MetodosHttpEnum.Post, "FMBEN_PROTLABEMPBEN", "");
                            }
                        }
                        else
                        {
                            // ActualizarProteccionLaboral returns the afiliado for the document.
                            // When its CODTIPOAFILIADO is 1 or 4, the records under its
                            // CODAFILIADO are also updated through
                            // ActualizarProteccionLaboralBene; for any other type only the
                            // afiliado call runs.
                            Afiliado_MFM afiliado = _afiliadoBD.ActualizarProteccionLaboral(novedadViewModel.NUMERODOCUMENTO);

                            if (afiliado.CODTIPOAFILIADO == 1 || afiliado.CODTIPOAFILIADO == 4)
                            {
                                _afiliadoBD.ActualizarProteccionLaboralBene(afiliado.CODAFILIADO);
                            }
                        }
                    }
                    finally
                    {
                        cot?.Dispose();
                    }
                }

                // Returns true on every path that does not throw, so failure is reported only
                // through exceptions.
                return true;
            }
        }

        /// <summary>
        /// Método para crear una novedad y dejar los datos del beneficiario ingresados
        /// </summary>
        /// <param name="novedadViewModel">Objeto tipo NovedadViewModel</param>
        /// <param name="retiro">Indica si el proceso se está realizando en la pensión o en el componente</param>
        /// <param name="tpnov">Indica si el proceso es por transacción única de novedades</param>
        /// <returns>Si se creó la novedad</returns>
        public bool NovedadBeneficiarioApi(NovedadViewModel novedadViewModel, bool retiro = true, bool tpnov = false)
        {
            // Only the exact value "S" keeps the work local. A missing key (null), "N" or any
            // other text sends it to the remote ApiFM endpoint.
            string UsaBDFOMAG = ConfigurationManager.AppSettings["UsaBDFOMAG"];
            if (UsaBDFOMAG == "S")
                return NovedadBeneficiario(novedadViewModel, retiro, tpnov);

            bool respuesta = false;
            string url = ConfigurationManager.AppSettings["ApiFMUrl"];
            var uri = ConfigurationManager.AppSettings["ApiFMUriBeneficiarioAfiliacionNuevaNovedad"];

            // 👇 serializar aquí
            var novedadViewModelWs = JsonConvert.SerializeObject(novedadViewModel);

            // The model is first serialized with Json.NET into a string and placed in Novedad. The
            // request body therefore holds the model as a JSON string nested inside NovResponse,
            // next to the Retiro and TpNov flags.
            NovResponse request = new NovResponse
            {
                Novedad = novedadViewModelWs,
                Retiro = retiro,
                TpNov = tpnov
            };

            // Blocks on the POST through Task.Run. respuesta starts false and takes the bool
            // produced by ConsumirApiFM once the wait ends.
            Task.Run(async () =>
            {
                respuesta = await ClienteApiGALBEDEX.ConsumirApiFM<bool, NovResponse>(Motor, _conexionApi, MetodosHttpEnum.Post, request, url, uri, null);
            }).GetAwaiter().GetResult();
            return respuesta;
        }

        /// <summary>
        /// Consultar Novedad
        /// </summary>
        /// <param name="codNovedad">Codigo novedad</param>
        /// <returns>Modelo tipo NovedadViewModel</returns>
        public NovedadViewModel ConsultarNovedad(decimal codNovedad)
        {
            // Rebuilds the form model from the stored novedad without reading the afiliado table,
            // so the values returned are those saved with the novedad.
            using (NovedadPrc novedadPrc = new NovedadPrc(Motor))
            {
                Novedad_MFM nov = novedadPrc.Seleccionar(codNovedad);

                NovedadViewModel modelo = new NovedadViewModel
                {
                    CODNOVEDAD = nov.CODNOVEDAD
                };

                modelo.TIPODOCUMENTO = nov.CODTIPODOCUMENTO;
                modelo.NUMERODOCUMENTO = nov.NUMERODOCUMENTO;
                modelo.CODESTADONOVEDAD = nov.CODESTADONOVEDAD;
                modelo.CODMOTIVODEVOLUCION = nov.CODMOTIVODEVOLUCION;
                modelo.MOTIVODEVOLUCIONDESCRIPCION = nov.MOTIVODEVOLUCIONDESCRIPCION;

                // Optional values are copied only when present. An absent new document, birth
                // date, city, relationship or disability code leaves the model's own default in
                // place.
                if (!string.IsNullOrWhiteSpace(nov.NUEVONUMERODOCUMENTO))
                    modelo.NUEVONUMERODOCUMENTO = nov.NUEVONUMERODOCUMENTO;

                if (nov.NUEVOCODTIPODOCUMENTO.HasValue)
                    modelo.NUEVOTIPODOCUMENTO = nov.NUEVOCODTIPODOCUMENTO;

                if (nov.FECHANACIMIENTO.HasValue)
                    modelo.FECHANACIMIENTO = nov.FECHANACIMIENTO.Value;

                if (nov.CODCIUDADNACIMIENTO.HasValue)
                    modelo.CODCIUDADNACIMIENTO = nov.CODCIUDADNACIMIENTO.Value;

                if (nov.CODPARENTESCO.HasValue)
                    modelo.CODPARENTESCO = nov.CODPARENTESCO.Value;

                modelo.TELEFONO = nov.TELEFONO;
                modelo.CELULAR = nov.CELULAR;
                modelo.DIRECCIONCOMPLETA = nov.DIRECCION;
                modelo.GRUPOSANGUINEO = nov.GRUPOSANGUINEO;

                if (nov.CODCIUDADRESIDENCIA.HasValue)
                    modelo.CODCIUDADRESIDENCIA = nov.CODCIUDADRESIDENCIA.Value;

                modelo.EMAIL = nov.EMAIL;

                modelo.NOMBRE1 = nov.NOMBRE1;
                modelo.NOMBRE2 = nov.NOMBRE2;
                modelo.APELLIDO1 = nov.APELLIDO1;
                modelo.APELLIDO2 = nov.APELLIDO2;
                modelo.NUEVOCODTIPOAFILIADO = nov.NUEVOCODTIPOAFILIADO;
                // A null CODTIPOAFILIADO becomes 0 through GetValueOrDefault, while
                // NUEVOCODTIPOAFILIADO is copied as it stands.
                modelo.CODTIPOAFILIADO = nov.CODTIPOAFILIADO.GetValueOrDefault();

                if (nov.CODESTADOCIVIL.HasValue)
                    modelo.ESTADOCIVIL = nov.CODESTADOCIVIL.Value;

                modelo.CODSEXO = nov.CODSEXO;

                if (nov.CODTIPODISCAPACIDAD.HasValue)
                    modelo.CODTIPODISCAPACIDAD = nov.CODTIPODISCAPACIDAD.Value;

                if (nov.CODGRADODISCAPACIDAD.HasValue)
                    modelo.CODGRADODISCAPACIDAD = nov.CODGRADODISCAPACIDAD.Value;

                modelo.FALLOJUDICIAL = nov.FALLOJUDICIAL;

                if (!string.IsNullOrWhiteSpace(nov.NUMEROFALLO))
                    modelo.NUMEROFALLO = nov.NUMEROFALLO;

                modelo.FECHAFALLO = nov.FECHAFALLO;
                modelo.FECHAFINAL = nov.FECHAFINAL;
                modelo.FECHAINICIAL = nov.FECHAINICIAL;
                modelo.CODTIPOFALLO = nov.CODTIPOFALLO;
                modelo.CODTERCERO = nov.CODTERCERO;

                // The confirmation email is seeded from the stored email, as the loaders do, so
                // the email equality rule passes on a resubmitted form.
                modelo.VERIFICAEMAIL = nov.EMAIL;
               
                // The stored CODMOTIVORETIROBENEFICIARIO goes back into the model's
                // CODMOTIVORETIRO, reversing the mapping in NovedadBeneficiario.
                modelo.CODMOTIVORETIRO = nov.CODMOTIVORETIROBENEFICIARIO;
                modelo.FECHAEFECTIVARETIRO = nov.FECHAEFECTIVARETIRO;
                modelo.CODMOTIVO = nov.CODMOTIVO;
                modelo.MOTIVODESCRIPCION = nov.MOTIVODESCRIPCION;

                return modelo;
            }
        }

        /// <summary>
        /// Consultar Novedad API
        /// </summary>
        /// <param name="codigoNovedad">Codigo novedad</param>
        /// <returns>Modelo tipo NovedadViewModel</returns>
        public NovedadViewModel ConsultarNovedadAPI(decimal codigoNovedad)
        {
            // Same UsaBDFOMAG switch as NovedadBeneficiarioApi. Remotely, the novedad code itself
            // is the POST body, and the answer comes back typed as NovedadViewModel.
            string UsaBDFOMAG = ConfigurationManager.AppSettings["UsaBDFOMAG"];
            if (UsaBDFOMAG == "S")
                return ConsultarNovedad(codigoNovedad);
            string url = ConfigurationManager.AppSettings["ApiFMUrl"];
            var uri = ConfigurationManager.AppSettings["ApiFMUriBeneficiarioAfiliacionConsultarNoveadad"];

            // Starts null and holds whatever ConsumirApiFM returns once the blocking wait ends.
            NovedadViewModel modelo = null;

            Task.Run(async () =>
            {
                modelo = await ClienteApiGALBEDEX.ConsumirApiFM<NovedadViewModel, decimal>(Motor, _conexionApi, MetodosHttpEnum.Post, codigoNovedad, url, uri, null);
            }).GetAwaiter().GetResult();

            return modelo;
        }

        /// <summary>
        /// Validar insertar Afiliado nuevo
        /// </summary>
        /// <param name="novedadViewModel">NovedadViewModel</param>
        private void ValidarInsertarNovedad(NovedadViewModel novedadViewModel)
        {
            // Document types 5 and 6 are named here. Both also appear in rangoMenor below, the
            // types exempt from the adult minimum age.
            const int TipoDocumentoTI = 5;
            const int TipoDocumentoMSDER = 6;

            // TIPODOCUMENTO 0 is the unset default, so a form without a document type is rejected
            // before any database read.
            if (novedadViewModel.TIPODOCUMENTO == 0)
                throw new ApplicationException("El tipo de documento no es válido");

            using (NovedadPrc novedadPrc = new NovedadPrc(Motor))
            {
                string FallojudicialNov = novedadViewModel.FALLOJUDICIAL;
                DateTime fechaNacNov = novedadViewModel.FECHANACIMIENTO;
                decimal[] rangoMenor = { 5, 6 };
                decimal[] parentescoHIJ_NIET = { 1, 7 };
                // The stored novedad supplies the employee, NUMERODOCUMENTOREF and the novedad
                // type, which selects which rule blocks below run.
                Novedad_MFM novedad = novedadPrc.Seleccionar(novedadViewModel.CODNOVEDAD);

                decimal? CODEMPLEADO = novedad.CODEMPLEADO;

                // By default the cotizante document is the logged-in user's. With configuration
                // 6425 on, both it and CODEMPLEADO come from NUMERODOCUMENTOREF, which must parse
                // as a decimal.
                string NUMERODOCUMENTOCOT = Motor.Certificado.Usuario;

                //Validar flag TPE
                if (Motor.LeerConfiguracion(6425, "S") == "S")
                {
                    CODEMPLEADO = decimal.Parse(novedad.NUMERODOCUMENTOREF);
                    NUMERODOCUMENTOCOT = novedad.NUMERODOCUMENTOREF;
                }

                decimal CODPARENTESCO = novedadViewModel.CODPARENTESCO;
                decimal CODTIPODISCAPACIDAD = novedadViewModel.CODTIPODISCAPACIDAD;

                // Rejects the request if another novedad of the same type, for the same
                // beneficiary document type and number, is in estado 1. It searches by
                // novedad.CODEMPLEADO, not the value replaced under configuration 6425, and .Value
                // throws InvalidOperationException when that field is null.
                List<Novedad_MFM> Novedades = novedadPrc.SeleccionarXEmpleado(novedad.CODEMPLEADO.Value);
                if (Novedades != null && Novedades.Any(x => x.CODTIPONOVEDAD == novedad.CODTIPONOVEDAD && x.CODTIPODOCUMENTO == novedadViewModel.TIPODOCUMENTO && x.NUMERODOCUMENTO == novedadViewModel.NUMERODOCUMENTO && x.CODESTADONOVEDAD == 1))
                {
                    throw new ApplicationException("Ya está en proceso una novedad similar para el mismo beneficiario");
                }

                // Novedad types 3, 5 and 6 share the rules in this block: residence city, document
                // change, ages per document type, relationship, mobile length, judicial ruling,
                // disability pairing, country and email.
                if (novedad.CODTIPONOVEDAD == 3 || novedad.CODTIPONOVEDAD == 5 || novedad.CODTIPONOVEDAD == 6)
                {
                    if (novedadViewModel.CODCIUDADRESIDENCIA == 0) 
                    {
                        throw new ApplicationException("Ciudad de residencia no válida.");
                    }
                    // A new document number is accepted only when CAMBIODOCUMENTO is checked. When
                    // it is checked, the age rules test the new type; otherwise they test the
                    // current one.
                    if (!novedadViewModel.CAMBIODOCUMENTO && !string.IsNullOrWhiteSpace(novedadViewModel.NUEVONUMERODOCUMENTO))
                        throw new ApplicationException("Los campos Nuevo tipo y número de documento solo se pueden actualizar si está seleccionado el Check Cambiar Tipo o Número Documento.");

                    if (novedadViewModel.CAMBIODOCUMENTO)
                    {

                        // Age windows compare AddYears against today. Type 5 needs the person to
                        // have turned 7 but not 18: on the 7th birthday AddYears(7) equals today
                        // and passes, while on the 18th birthday AddYears(18) equals today and
                        // fails.
                        if (novedadViewModel.NUEVOTIPODOCUMENTO == TipoDocumentoTI && (fechaNacNov.AddYears(7) > DateTime.Today || fechaNacNov.AddYears(18) <= DateTime.Today))
                        {
                            throw new ApplicationException("Para el tipo de documento TI la Edad debe estar entre 7 y 18 años.");
                        }
                        // For type 6, AddYears(7) equal to today still passes. From the day after
                        // the 7th birthday the date is before today and the request fails.
                        if (novedadViewModel.NUEVOTIPODOCUMENTO == TipoDocumentoMSDER && novedadViewModel.FECHANACIMIENTO.AddYears(7) < DateTime.Today)
                        {
                            throw new ApplicationException("La edad máxima para este Tipo de Documento es 7 años.");
                        }
                        // Any type outside rangoMenor requires age 18, so an 18th birthday still
                        // in the future throws. NUEVOTIPODOCUMENTO.Value throws
                        // InvalidOperationException if the change is checked but no new type was
                        // chosen.
                        if (!rangoMenor.Contains(novedadViewModel.NUEVOTIPODOCUMENTO.Value) && novedadViewModel.FECHANACIMIENTO.AddYears(18) > DateTime.Today)
                        {
                            throw new ApplicationException("La edad mínima para este Tipo de Documento es 18 años.");
                        }
                    }
                    else
                    {

                        // Without a document change, the same three age rules apply to the current
                        // TIPODOCUMENTO, with the adult minimum checked first.
                        if (!rangoMenor.Contains(novedadViewModel.TIPODOCUMENTO) && novedadViewModel.FECHANACIMIENTO.AddYears(18) > DateTime.Today)
                        {
                            throw new ApplicationException("La edad mínima para este Tipo de Documento es 18 años.");
                        }
                        if (novedadViewModel.TIPODOCUMENTO == TipoDocumentoTI && (fechaNacNov.AddYears(7) > DateTime.Today || fechaNacNov.AddYears(18) <= DateTime.Today))
                        {
                            throw new ApplicationException("Para el tipo de documento TI la Edad debe estar entre 7 y 18 años.");
                        }
                        if (novedadViewModel.TIPODOCUMENTO == TipoDocumentoMSDER && novedadViewModel.FECHANACIMIENTO.AddYears(7) < DateTime.Today)
                        {
                            throw new ApplicationException("La edad máxima para este Tipo de Documento es 7 años.");
                        }
                    }




                    // Relationships 1 and 7 cannot use the rangoMenor document types and must be
                    // at least 18.
                    if (parentescoHIJ_NIET.Contains(novedadViewModel.CODPARENTESCO) && rangoMenor.Contains(novedadViewModel.TIPODOCUMENTO))
                    {
                        throw new ApplicationException("El Tipo de Documento no puede ser Tarjeta de Identidad ni Registro Civil para este parentesco.");
                    }
                    if (parentescoHIJ_NIET.Contains(novedadViewModel.CODPARENTESCO) && novedadViewModel.FECHANACIMIENTO.AddYears(18) > DateTime.Today)
                    {
                        throw new ApplicationException("La edad mínima para este Parentesco es 18 años.");
                    }
                    // CELULAR must be exactly 10 characters, so lengths 9 and 11 both fail. It
                    // must also be non-null, since Length is read directly.
                    if (novedadViewModel.CELULAR.Length != 10)
                    {
                        throw new ApplicationException("El campo celular debe tener 10 dígitos exactos");
                    }
                    // Relationship 8 requires FALLOJUDICIAL "S". The comparison is exact, so "s"
                    // or null fails.
                    if (CODPARENTESCO == 8 && FallojudicialNov != "S")
                    {
                        throw new ApplicationException("Si el parentesco es Otro, el Fallo Judicial es obligatorio.");
                    }
                    // Disability type 4 and grade 1 must go together. Type 4 with grade 1 passes,
                    // type 2 with grade 1 fails the first pairing rule, and type 4 with grade 3
                    // fails the second. Relationship 5 may not use type 4 at all.
                    if (CODPARENTESCO == 5 && CODTIPODISCAPACIDAD == 4)
                    {
                        throw new ApplicationException("El campo Tipo Discapacidad no puede ser 'Sin Discapacidad' para este parentesco.");
                    }
                    if (novedadViewModel.CODTIPODISCAPACIDAD != 4 && novedadViewModel.CODGRADODISCAPACIDAD == 1)
                    {
                        throw new ApplicationException("Si selecciona un Tipo Discapacidad, el Grado Discapacidad no puede ser 'Ningún grado de discapacidad'.");
                    }
                    if (novedadViewModel.CODGRADODISCAPACIDAD != 1 && novedadViewModel.CODTIPODISCAPACIDAD == 4)
                    {
                        throw new ApplicationException("Si selecciona un Grado Discapacidad, el Tipo Discapacidad no puede ser 'Sin Discapacidad'.");
                    }
                    // The text from TraerPaisXCiudad must contain "COLOMBIA". string.Contains is
                    // ordinal and case-sensitive, so "Colombia" would fail.
                    if (!novedadPrc.TraerPaisXCiudad(novedadViewModel.CODCIUDADRESIDENCIA).Contains("COLOMBIA"))
                    {
                        throw new ApplicationException("La Ciudad de Residencia debe pertenecer al territorio Colombiano");
                    }
                    // Plain string equality: two nulls pass, and any difference in case fails.
                    if (novedadViewModel.EMAIL != novedadViewModel.VERIFICAEMAIL)
                    {
                        throw new ApplicationException("Los campos Correo y Confirmación Correo deben ser iguales");
                    }

                    // For type 6, the beneficiary must not already be registered under another
                    // cotizante. The owner passed is NUMERODOCUMENTOREF under configuration 6425,
                    // otherwise the novedad's CODEMPLEADO.
                    if (novedad.CODTIPONOVEDAD == 6)
                    {
                        using (AfiliadoPrc afiliadoPrc = new AfiliadoPrc(this.Motor))
                        {
                            //Validar flag TPE
                            if (Motor.LeerConfiguracion(6425, "S") == "S")
                                afiliadoPrc.verifAfiliadoEnOtroCotizante(decimal.Parse(novedad.NUMERODOCUMENTOREF), novedadViewModel.NUMERODOCUMENTO, novedadViewModel.TIPODOCUMENTO);
                            else
                                afiliadoPrc.verifAfiliadoEnOtroCotizante(novedad.CODEMPLEADO, novedadViewModel.NUMERODOCUMENTO, novedadViewModel.TIPODOCUMENTO);
                        }
                    }

                }
                // For any novedad type, a judicial ruling ("S") requires FECHAFALLO and
                // FECHAINICIAL and then returns. This skips every per-type check below, for types
                // 6, 21 and 22.
                if (FallojudicialNov == "S")
                {

                    if (novedadViewModel.FECHAFALLO == null || novedadViewModel.FECHAINICIAL == null)
                    {
                        throw new ApplicationException("Los campos Fecha Fallo y Fecha Inicial son obligatorios.");
                    }
                    else
                    {
                        return;
                    }

                }
                else if (novedad.CODTIPONOVEDAD == 6)
                {
                    // Type 6 without a ruling: the relationship's configuration decides whether it
                    // may repeat. With SEPUEDEREPETIR "N", any pending novedad or existing
                    // afiliado for that relationship blocks the request.
                    ParentescoConfiguracion_MFM pConf = novedadPrc.SeleccionarParentescoConfiguracion(novedadViewModel.CODPARENTESCO);
                    if (pConf.SEPUEDEREPETIR == "N")
                    {
                        // Pending novedades are searched under novedad.CODEMPLEADO. Existing
                        // afiliados are searched under CODEMPLEADO, which configuration 6425 may
                        // have replaced with NUMERODOCUMENTOREF.
                        List<Novedad_MFM> novedades = novedadPrc.SeleccionarXParentesco(novedad.CODEMPLEADO.Value, novedadViewModel.CODPARENTESCO);
                        if (novedades.Count > 0)
                        {
                            throw new ApplicationException("Ya está en proceso una novedad similar para el mismo parentesco");
                        }

                        List<Afiliado_MFM> beneficiarios = _afiliadoBD.SeleccionarXParentesco(CODEMPLEADO.ToString(), novedadViewModel.CODPARENTESCO);
                        if (beneficiarios.Count > 0)
                        {
                            throw new ApplicationException("Ya existe un afiliado para el mismo parentesco");
                        }
                    }
                    else
                    {
                        // Repeatable relationship 7 is capped: two existing afiliados (Count >= 2)
                        // reject a third, and any pending novedad for it also blocks.
                        if (novedadViewModel.CODPARENTESCO == 7)
                        {
                            decimal numeroMadrePadre = 0;
                            numeroMadrePadre = novedad.CODEMPLEADO.Value;


                            List<Afiliado_MFM> beneficiarios = _afiliadoBD.SeleccionarXParentesco(CODEMPLEADO.ToString(), novedadViewModel.CODPARENTESCO);
                            if (beneficiarios.Count >= 2)
                            {
                                throw new ApplicationException("Para este parentesco el número máximo de beneficiarios es 2");
                            }

                            List<Novedad_MFM> novedades = novedadPrc.SeleccionarXParentesco(numeroMadrePadre, novedadViewModel.CODPARENTESCO);
                            if (novedades.Count > 0)
                            {
                                throw new ApplicationException("Ya está en proceso una novedad similar para el mismo parentesco");
                            }
                        }

                    }

                    // Every type 6 request without a ruling ends with the relationship-7 mixing
                    // check in ValidarContieneBeneficiario, keyed by CODEMPLEADO.
                    ValidarContieneBeneficiario(novedadViewModel, CODEMPLEADO.Value);
                }
                else if (novedad.CODTIPONOVEDAD == 21)
                {
                    // Type 21 moves the beneficiary to the cotizante in NUEVONUMERODOCUMENTO. That
                    // document must differ from the current cotizante's and must be non-null,
                    // because Equals is called on it.
                    List<Afiliado_MFM> afiliados = null;
                    if (novedadViewModel.NUEVONUMERODOCUMENTO.Equals(NUMERODOCUMENTOCOT)) 
                    { 
                        throw new ApplicationException("El Cotizante destino no puede ser el mismo que tramita la Novedad."); 
                    }

                    // Validar espcificamente una parentesco
                    if (novedadViewModel.CODPARENTESCO == 1)
                    {
                        throw new ApplicationException("El 'Conyugue o Compañero' no es valido para cambio de beneficiarios entre cotizantes.");
                    }

                    // Validar parentesco y que el destino este afiliado y valide los benef necesarios - El validador es basado en la creacion de beneficiarios
                    validarParentesco(CODPARENTESCO, Convert.ToDecimal(novedadViewModel.NUEVONUMERODOCUMENTO), fechaNacNov);


                    // Validar que el destino no tenga beneficiarios activos cuando el parentesco es padre o madre
                    if (novedadViewModel.CODPARENTESCO == 7 && _afiliadoBD.BeneficiariosXNumDoc(novedadViewModel.NUEVONUMERODOCUMENTO, novedadViewModel.NUEVOTIPODOCUMENTO.Value) != null)
                    {
                        throw new ApplicationException("El nuevo cotizante no puede tener beneficiarios activos para afiliar este parentesco");
                    }

                    // Validar que el destino esté afiliado en nuestra BD. - Cotizante o pensionado independiente
                    if (_afiliadoBD.Seleccionar(novedadViewModel.NUEVOTIPODOCUMENTO.Value, novedadViewModel.NUEVONUMERODOCUMENTO) == null)
                    {
                        throw new ApplicationException("El nuevo cotizante debe estar Afiliado.");
                    }

                    // Checks run in this order: relationship rules on the target document
                    // (converted with Convert.ToDecimal), then the target's beneficiaries for
                    // relationship 7, then that the target is registered. A relationship with no
                    // configuration row ends validation here, before the other-cotizante check
                    // against CODEMPLEADO.
                    ParentescoConfiguracion_MFM pConf = novedadPrc.SeleccionarParentescoConfiguracion(CODPARENTESCO);
                    if (pConf == null)
                    {
                        return;
                    }

                    using (AfiliadoPrc afiliadoPrc = new AfiliadoPrc(this.Motor))
                    {
                        afiliadoPrc.verifAfiliadoEnOtroCotizante(CODEMPLEADO, novedadViewModel.NUMERODOCUMENTO, novedadViewModel.TIPODOCUMENTO);
                        afiliados = afiliadoPrc.CargarAfiliados(CODEMPLEADO.Value);
                    }
                }
                else if (novedad.CODTIPONOVEDAD == 22)
                {
                    // Type 22 adds a beneficiary under the current employee. It runs the
                    // relationship-7 mixing check, then validarParentesco against CODEMPLEADO,
                    // then requires the beneficiary document to differ from the employee code as
                    // text.
                    ValidarContieneBeneficiario(novedadViewModel, CODEMPLEADO.Value);

                    validarParentesco(CODPARENTESCO, CODEMPLEADO.Value, fechaNacNov);

                    // novedad.CODEMPLEADO is a nullable decimal formatted with ToString. An
                    // employee 123 is compared as "123" with NUMERODOCUMENTO, and a null employee
                    // formats as an empty string.
                    if (novedad.CODEMPLEADO.ToString() == novedadViewModel.NUMERODOCUMENTO)
                    {
                        throw new ApplicationException("El nuevo Beneficiario no puede ser el mismo cotizante que está reportando la Novedad.");
                    }
                }
            }
        }

        /// <summary>
        /// Validar parentesco nuevo Afiliado
        /// </summary>
        /// <param name="codParentesco">Código parentesco</param>
        /// <param name="codEmpleado">Código afiliado</param>
        /// <param name="fechaNacimiento">Fecha nacimiento</param>
        private void validarParentesco(decimal codParentesco, decimal codEmpleado, DateTime fechaNacimiento)
        {
            // Relationship rules shared by novedad types 21 and 22. They are checked against the
            // owner passed in codEmpleado: the target cotizante's document for 21, the employee
            // for 22.
            using (NovedadPrc novedadPrc = new NovedadPrc(Motor))
            {
                ParentescoConfiguracion_MFM pConf = novedadPrc.SeleccionarParentescoConfiguracion(codParentesco);

                // Without a configuration row for the relationship, no rule applies here, not even
                // the age limit.
                if (pConf == null)
                    return;

                List<Afiliado_MFM> beneficiarios = _afiliadoBD.SeleccionarXParentesco(codEmpleado.ToString(), codParentesco);
                // With SEPUEDEREPETIR "N", neither a pending novedad nor an existing afiliado for
                // the relationship is allowed. Otherwise only relationship 7 is limited: at most
                // two afiliados and no pending novedad.
                if (pConf.SEPUEDEREPETIR == "N")
                {
                    List<Novedad_MFM> novedades = novedadPrc.SeleccionarXParentesco(codEmpleado, codParentesco);
                    if (novedades.Count > 0)
                    {
                        throw new ApplicationException("Ya esta en proceso una novedad similar para el mismo parentesco");
                    }

                    List<Afiliado_MFM> benf = _afiliadoBD.SeleccionarXParentesco(codEmpleado.ToString(), codParentesco);
                    if (benf.Count > 0)
                    {
                        throw new ApplicationException("Ya existe un afiliado para el mismo parentesco");
                    }
                }
                else
                {
                    if (codParentesco == 7)
                    {
                        if (beneficiarios.Count >= 2)
                        {
                            throw new ApplicationException("Para este parentesco el número máximo de beneficiarios es 2");
                        }

                        List<Novedad_MFM> novedades = novedadPrc.SeleccionarXParentesco(codEmpleado, codParentesco);
                        if (novedades.Count > 0)
                        {
                            throw new ApplicationException("Ya está en proceso una novedad similar para el mismo parentesco");
                        }
                    }
                }

                // After the checks above, an owner with any relationship-7 afiliado can receive
                // only more relationship-7 beneficiaries.
                beneficiarios = _afiliadoBD.SeleccionarXParentesco(codEmpleado.ToString(), 7);
                if (beneficiarios.Count > 0 && codParentesco != 7)
                {
                    throw new ApplicationException("Si tiene un padre o madre beneficiario activo no puede afiliar un beneficiario, debe retirar primero el beneficiario padre o madre.");
                }

                // When VALIDAEDAD is "S", the age limit is birth plus EDADMAXIMAENMESES, compared
                // with DateTime.Now. The message shows months below 12 and whole years from 12 up,
                // truncated by the int cast: 6 gives "6 mes(es)", 300 gives "25 año(s)" and 18
                // gives "1 año(s)". Without a configured limit, the cap is 120 years.
                if (pConf.VALIDAEDAD == "S" && pConf.EDADMAXIMAENMESES.HasValue)
                {
                    DateTime fechavalida = fechaNacimiento.AddMonths((int)pConf.EDADMAXIMAENMESES.Value);
                    if (DateTime.Now > fechavalida)
                    {
                        if (pConf.EDADMAXIMAENMESES.Value < 12)
                            throw new ApplicationException(string.Format("Se supera la edad requerida para este parentesco. Edad requerida: {0} mes(es)", (int)pConf.EDADMAXIMAENMESES.Value));
                        else
                            throw new ApplicationException(string.Format("Se supera la edad requerida para este parentesco. Edad requerida: {0} año(s)", (int)(pConf.EDADMAXIMAENMESES.Value / 12)));
                    }
                }
                else
                {
                    if (fechaNacimiento.AddYears(120) < DateTime.Today)
                        throw new ApplicationException("Se supera la edad requerida para esta afiliación. El beneficiario no puede ser mayor a 120 años");
                }
            }
        }

        /// <summary>
        /// Validar ciudad
        /// </summary>
        /// <param name="codCiudad">Codigo de la ciudad</param>
        private void ValidarCiudad(decimal codCiudad)
        {
            // A city code passes only if ValidarCiudadExt returns non-empty text for its string
            // form. A code of 0, which the loaders use for a missing city, is checked the same
            // way.
            ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(this.Motor);
            string ciudadesNacimiento = clasesGeneralesPrc.ValidarCiudadExt(codCiudad.ToString());
            if (string.IsNullOrEmpty(ciudadesNacimiento))
            {
                throw new ApplicationException("Ciudad no válida.");
            }
        }

        /// <summary>
        /// Validar documentos
        /// </summary>
        /// <param name="codNovedad">Codigo novedad</param>
        private void ValidarDocumentos(decimal codNovedad)
        {
            // Collects every attachment marked EsObligatorio "S" whose Ruta is null or empty. All
            // their TipoDocumento names go into one message, so the user sees the full list rather
            // than only the first gap.
            using (NovedadDocumentoPrc novedadDocumentoPrc = new NovedadDocumentoPrc(this.Motor))
            {
                List<NovedadDocumento> novedadDocumento = novedadDocumentoPrc.CargarDocumentos(codNovedad);
                string[] documentosObligatorios = novedadDocumento.FindAll(f => f.EsObligatorio == "S" && string.IsNullOrEmpty(f.Ruta)).Select(s => s.TipoDocumento).ToArray();
                if (documentosObligatorios.Count() > 0)
                {
                    throw new ApplicationException(string.Format("Documento son obligatorio {0}", string.Join(", ", documentosObligatorios)));
                }
            }
        }

        /// <summary>
        /// Traer Beneficiarios
        /// </summary>
        /// <param name="codAfiliadoRef">codigo afiliado</param>
        /// <returns>lista de los beneficiarios</returns>
        public List<Afiliado_M> TraerBeneficiarios(decimal codAfiliadoRef)
        {
            // Local path, also used by TraerBeneficiariosAPI when UsaBDFOMAG is "S".
            using (AfiliadoPrc afiliadoPrc = new AfiliadoPrc(Motor))
            {
                List<Afiliado_M> beneficiarios = afiliadoPrc.TraerBeneficiarios(codAfiliadoRef);

                return beneficiarios;
            }
        }

        /// <summary>
        /// Traer Beneficiarios API
        /// </summary>
        /// <param name="codAfiliadoRef">Codigo Afiliado</param>
        /// <returns>Lista de afiliados</returns>
        public List<Afiliado_M> TraerBeneficiariosAPI(decimal codAfiliadoRef)
        {
            // Remotely, the afiliado code is posted and a List<Afiliado_M> comes back. lista
            // starts null and holds whatever ConsumirApiFM returns.
            string UsaBDFOMAG = ConfigurationManager.AppSettings["UsaBDFOMAG"];
            if (UsaBDFOMAG == "S")
                return TraerBeneficiarios(codAfiliadoRef);
            string url = ConfigurationManager.AppSettings["ApiFMUrl"];
            var uri = ConfigurationManager.AppSettings["ApiFMUriBeneficiarioTraerBeneficiarios"];

            List<Afiliado_M> lista = null;

            Task.Run(async () =>
            {
                lista = await ClienteApiGALBEDEX.ConsumirApiFM<List<Afiliado_M>, decimal>(Motor, _conexionApi, MetodosHttpEnum.Post, codAfiliadoRef, url, uri, null);
            }).GetAwaiter().GetResult();

            return lista;
        }

        /// <summary>
        /// Validar parentesco
        /// </summary>
        /// <param name="beneficiarioViewModeld">BeneficiarioViewModel</param>
        private void ValidarParentesco(NovedadViewModel beneficiarioViewModeld)
        {
            // Rules run by NovedadBeneficiario when retiro is true. As in the other validators,
            // the employee key follows configuration 6425.
            using (NovedadPrc novedadPrc = new NovedadPrc(Motor))
            {
                Novedad_MFM novedad = novedadPrc.Seleccionar(beneficiarioViewModeld.CODNOVEDAD);

                decimal? CODEMPLEADO = novedad.CODEMPLEADO;

                if (Motor.LeerConfiguracion(6425, "S") == "S")
                    CODEMPLEADO = decimal.Parse(novedad.NUMERODOCUMENTOREF);

                decimal CODPARENTESCO = beneficiarioViewModeld.CODPARENTESCO;
                string FallojudicialNov = beneficiarioViewModeld.FALLOJUDICIAL;
                DateTime fechaNacNov = beneficiarioViewModeld.FECHANACIMIENTO;
                decimal CODTIPODISCAPACIDAD = beneficiarioViewModeld.CODTIPODISCAPACIDAD;
                decimal[] rangoMenor = { 5, 6 };
                decimal[] parentescoHIJ_NIET = { 1, 7 };

                // The 7-year age cap for document type 6 applies to every novedad type except 3.
                if (novedad.CODTIPONOVEDAD != 3)
                {
                    if (beneficiarioViewModeld.TIPODOCUMENTO == 6 && beneficiarioViewModeld.FECHANACIMIENTO.AddYears(7) < DateTime.Today)
                    {
                        throw new ApplicationException("La edad máxima para este Tipo de Documento es 7 años.");
                    }
                }

                // The relationship-8 ruling rule and the Colombian residence rule run before the
                // ruling shortcut, so they apply to judicial cases too.
                if (CODPARENTESCO == 8 && FallojudicialNov != "S")
                {
                    throw new ApplicationException("Si el parentesco es Otro, el Fallo Judicial es obligatorio.");
                }

                if (!novedadPrc.TraerPaisXCiudad(beneficiarioViewModeld.CODCIUDADRESIDENCIA).Contains("COLOMBIA"))
                {
                    throw new ApplicationException("La Ciudad de Residencia debe pertenecer al territorio Colombiano");
                }
                // A judicial ruling ends validation here. Disability pairing, the document rules
                // for relationships 1 and 7, the repetition limits and the age limit are skipped.
                if (FallojudicialNov == "S")
                {
                    return;
                }
                if (CODPARENTESCO == 5 && CODTIPODISCAPACIDAD == 4)
                {
                    throw new ApplicationException("El campo Tipo Discapacidad no puede ser 'Sin Discapacidad' para este parentesco.");
                }
                if (beneficiarioViewModeld.CODTIPODISCAPACIDAD != 4 && beneficiarioViewModeld.CODGRADODISCAPACIDAD == 1)
                {
                    throw new ApplicationException("Si selecciona un Tipo Discapacidad, el Grado Discapacidad no puede ser 'Ningún grado de discapacidad'.");
                }
                if (beneficiarioViewModeld.CODGRADODISCAPACIDAD != 1 && beneficiarioViewModeld.CODTIPODISCAPACIDAD == 4)
                {
                    throw new ApplicationException("Si selecciona un Grado Discapacidad, el Tipo Discapacidad no puede ser 'Sin Discapacidad'.");
                }
                if (parentescoHIJ_NIET.Contains(CODPARENTESCO) && rangoMenor.Contains(beneficiarioViewModeld.TIPODOCUMENTO))
                {
                    throw new ApplicationException("El Tipo de Documento no puede ser Tarjeta de Identidad ni Registro Civil para este parentesco.");
                }
                if (parentescoHIJ_NIET.Contains(beneficiarioViewModeld.CODPARENTESCO) && beneficiarioViewModeld.FECHANACIMIENTO.AddYears(18) > DateTime.Today)
                {
                    throw new ApplicationException("La edad mínima para este Parentesco es 18 años.");
                }



                ParentescoConfiguracion_MFM pConf = novedadPrc.SeleccionarParentescoConfiguracion(CODPARENTESCO);

                if (pConf == null)
                    return;

                // With SEPUEDEREPETIR "N", existing afiliados of the same relationship are allowed
                // only when their NUMERODOCUMENTO equals CODAFILIADO as text. For example,
                // CODAFILIADO 555 passes when every match has document "555", and fails as soon as
                // one match has another document.
                if (pConf.SEPUEDEREPETIR == "N")
                {
                    List<Novedad_MFM> novedades = novedadPrc.SeleccionarXParentesco(CODEMPLEADO.Value, CODPARENTESCO);
                    if (novedades.Count > 0)
                    {
                        throw new ApplicationException("Ya está en proceso una novedad similar para el mismo parentesco");
                    }

                    List<Afiliado_MFM> beneficiarios = _afiliadoBD.SeleccionarXParentesco(CODEMPLEADO.ToString(), CODPARENTESCO);
                    if (beneficiarios.Count > 0)
                    {
                        foreach (var item in beneficiarios)
                        {
                            if (!beneficiarioViewModeld.CODAFILIADO.ToString().Equals(item.NUMERODOCUMENTO))
                            {
                                throw new ApplicationException("Ya existe un afiliado para el mismo parentesco");
                            }
                        }
                    }
                }
                else
                {
                    // Relationship 7's cap of two afiliados and its pending-novedad check are
                    // skipped for novedad types 2, 3, 5 and 21.
                    if (CODPARENTESCO == 7 && novedad.CODTIPONOVEDAD != 5 && novedad.CODTIPONOVEDAD != 2 && novedad.CODTIPONOVEDAD != 3 && novedad.CODTIPONOVEDAD != 21)
                    {
                        List<Afiliado_MFM> beneficiarios = _afiliadoBD.SeleccionarXParentesco(CODEMPLEADO.ToString(), CODPARENTESCO);
                        if (beneficiarios.Count >= 2)
                        {
                            throw new ApplicationException("Para este parentesco el número máximo de beneficiarios es 2");
                        }


                        List<Novedad_MFM> novedades = novedadPrc.SeleccionarXParentesco(CODEMPLEADO.Value, CODPARENTESCO);
                        if (novedades.Count > 0)
                        {
                            throw new ApplicationException("Ya está en proceso una novedad similar para el mismo parentesco");
                        }
                    }
                }

                // Same month-based age limit and 120-year fallback as validarParentesco, applied
                // to the model's birth date.
                if (pConf.VALIDAEDAD == "S" && pConf.EDADMAXIMAENMESES.HasValue)
                {
                    DateTime fechavalida = fechaNacNov.AddMonths((int)pConf.EDADMAXIMAENMESES.Value);
                    if (DateTime.Now > fechavalida)
                    {
                        if (pConf.EDADMAXIMAENMESES.Value < 12)
                            throw new ApplicationException(string.Format("Se supera la edad requerida para este parentesco. Edad requerida: {0} mes(es)", (int)pConf.EDADMAXIMAENMESES.Value));
                        else
                            throw new ApplicationException(string.Format("Se supera la edad requerida para este parentesco. Edad requerida: {0} año(s)", (int)(pConf.EDADMAXIMAENMESES.Value / 12)));
                    }
                }
                else
                {
                    if (fechaNacNov.AddYears(120) < DateTime.Today)
                        throw new ApplicationException("Se supera la edad requerida para esta afiliación. El beneficiario no puede ser mayor a 120 años");
                }
            }
        }

        /// <summary>
        /// Validar parentesco API
        /// </summary>
        /// <param name="beneficiarioViewModeld">BeneficiarioViewModel</param>
        private void ValidarParentescoApi(NovedadViewModel beneficiarioViewModeld)
        {
            // Local when UsaBDFOMAG is "S". Otherwise the model is posted to
            // ApiFMUriValidarParentesco and the response goes into a local that nothing reads, so
            // only an exception from the call can stop the caller.
            string UsaBDFOMAG = ConfigurationManager.AppSettings["UsaBDFOMAG"];
            if (UsaBDFOMAG == "S")
                ValidarParentesco(beneficiarioViewModeld);
            else
            {
                string url = ConfigurationManager.AppSettings["ApiFMUrl"];
                var uri = ConfigurationManager.AppSettings["ApiFMUriValidarParentesco"];

                Task.Run(async () =>
                {
                    var lista = await ClienteApiGALBEDEX.ConsumirApiFM<NovedadViewModel, NovedadViewModel>(Motor, _conexionApi, MetodosHttpEnum.Post, beneficiarioViewModeld, url, uri, null);
                }).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Validar documentos por parentesco
        /// </summary>
        /// <param name="novedadViewModel">novedadViewModel</param>
        private void ValidarDocumentosXParentesco(NovedadViewModel novedadViewModel)
        {
            // Builds a comma list of required document type codes from configuration, then checks
            // the novedad's attachments against it.
            string documentosObligatorios = "";
            List<string> listaDocsXParentesco = new List<string>();
            string key;
            using (NovedadDocumentoPrc novedadDocumentoPrc = new NovedadDocumentoPrc(Motor))
            {
                List<NovedadDocumento> listaDocumentos = novedadDocumentoPrc.CargarDocumentos(novedadViewModel.CODNOVEDAD);

                using (NovedadPrc novedadPrc = new NovedadPrc(Motor))
                {
                    Novedad_MFM novedad = novedadPrc.Seleccionar(novedadViewModel.CODNOVEDAD);
                    // The lookup key joins the novedad type and the relationship; for example,
                    // type 6 with relationship 7 gives "6-7", read under DOCOBLXPAR.
                    var valor = $"{novedad.CODTIPONOVEDAD}-{novedadViewModel.CODPARENTESCO}";

                    key = "DOCOBLXPAR";
                    documentosObligatorios = novedadPrc.TraerConfiguracionDocXParentesco(key, valor);


                    // Extra code lists are appended after a comma: DOCOBLCAMTIPDOC when
                    // CAMBIODOCUMENTO is set, DOCFALLOJUDICIAL when FALLOJUDICIAL is "S", and
                    // DOCCERTDISC when ESCERTIFICADODISCAPACIDAD is set. Each is read with the
                    // value "S".
                    if (novedadViewModel.CAMBIODOCUMENTO || novedadViewModel.CAMBIODOCUMENTO.ToString() == "1")
                    {
                        key = "DOCOBLCAMTIPDOC";
                        var docObligatorioCambioTipDoc = novedadPrc.TraerConfiguracionDocXParentesco(key, "S");
                        documentosObligatorios = documentosObligatorios + "," + docObligatorioCambioTipDoc;
                    }

                    // Equals is called on FALLOJUDICIAL itself, so it must be non-null when this
                    // validator runs.
                    if (novedadViewModel.FALLOJUDICIAL.Equals("S"))
                    {
                        key = "DOCFALLOJUDICIAL";
                        var docObligatorioFalloJudicial = novedadPrc.TraerConfiguracionDocXParentesco(key, "S");
                        documentosObligatorios = documentosObligatorios + "," + docObligatorioFalloJudicial;

                    }

                    if (novedadViewModel.ESCERTIFICADODISCAPACIDAD)
                    {
                        key = "DOCCERTDISC";
                        var docObligatorioCerDisc = novedadPrc.TraerConfiguracionDocXParentesco(key, "S");
                        documentosObligatorios = documentosObligatorios + "," + docObligatorioCerDisc;

                    }


                    // With no attachments or an empty list there is nothing to check. For example,
                    // "10,12" plus a ruling list "15" gives "10,12,15". If the first lookup is
                    // empty, the result ",15" splits into an empty entry and "15".
                    if (listaDocumentos == null || string.IsNullOrEmpty(documentosObligatorios))
                        return;

                    listaDocsXParentesco = documentosObligatorios?.Split(',').ToList();
                    // An attachment counts as missing when the text of its CodTipoDocumento is in
                    // the list and its Ruta is empty. Every missing TipoDocumento name goes into
                    // one message.
                    string[] documentosFaltantes = listaDocumentos.FindAll(f => listaDocsXParentesco.Contains(f.CodTipoDocumento.ToString()) && string.IsNullOrEmpty(f.Ruta)).Select(s => s.TipoDocumento).ToArray();
                    if (documentosFaltantes.Count() > 0)
                    {
                        throw new ApplicationException(string.Format("Documentos obligatorios para este parentesco: " + "{0}", string.Join(", ", documentosFaltantes)));
                    }
                }


            }
        }

        /// <summary>
        /// Validar documentos por parentesco API
        /// </summary>
        /// <param name="novedadViewModel">novedadViewModel</param>
        private void ValidarDocumentosXParentescoApi(NovedadViewModel novedadViewModel)
        {
            // Same switch as ValidarParentescoApi, posting to
            // ApiFMUriValidarDocumentosXParentesco. Only an exception from the remote call can
            // affect the caller.
            string UsaBDFOMAG = ConfigurationManager.AppSettings["UsaBDFOMAG"];
            if (UsaBDFOMAG == "S")
                ValidarDocumentosXParentesco(novedadViewModel);
            else
            {
                string url = ConfigurationManager.AppSettings["ApiFMUrl"];
                var uri = ConfigurationManager.AppSettings["ApiFMUriValidarDocumentosXParentesco"];

                Task.Run(async () =>
                {
                    var lista = await ClienteApiGALBEDEX.ConsumirApiFM<NovedadViewModel, NovedadViewModel>(Motor, _conexionApi, MetodosHttpEnum.Post, novedadViewModel, url, uri, null);
                }).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Validar contiene parentesco
        /// </summary>
        /// <param name="beneficiarioViewModel">NovedadViewModel</param>
        public void ValidarContieneBeneficiario(NovedadViewModel beneficiarioViewModel)
        {
            // Keeps relationship 7 from being mixed with other relationships under one employee.
            // The employee key follows configuration 6425, and NUMERODOCUMENTOREF must then parse
            // as a decimal.
            using (NovedadPrc novedadPrc = new NovedadPrc(Motor))
            {
                Novedad_MFM novedad = novedadPrc.Seleccionar(beneficiarioViewModel.CODNOVEDAD);

                decimal? CODEMPLEADO = novedad.CODEMPLEADO;
                int numeroPadremadre = 0;
                if (Motor.LeerConfiguracion(6425, "S") == "S")
                    CODEMPLEADO = decimal.Parse(novedad.NUMERODOCUMENTOREF);

                // Adding relationship 7 fails if ListaAfiliados returns any afiliado of another
                // relationship; no state filter is applied here. Adding any other relationship
                // fails only for an active ("1") relationship-7 afiliado of type 2, with the
                // MENSAJE_TPE text for MSJEBENPC as the message.
                if (beneficiarioViewModel.CODPARENTESCO.Equals(7))
                {

                    numeroPadremadre = _afiliadoBD.ListaAfiliados(CODEMPLEADO.Value).Where(x => x.CODPARENTESCO != 7).Count();

                    if (numeroPadremadre > 0)
                    {
                        throw new ApplicationException("Está intentando ingresar Padre o Madre como Beneficiario y tiene Beneficiarios Registrados en Estado Activo.");
                    }
                }
                else
                {
                    numeroPadremadre = _afiliadoBD.ListaAfiliados(CODEMPLEADO.Value).Where(x => x.CODPARENTESCO == 7 && x.CODTIPOAFILIADO == 2 && x.ACTIVO == "1").Count();

                    if (numeroPadremadre > 0)
                    {
                        string Mensaje = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("MSJEBENPC"), "Configurar mensaje").ToString();

                        throw new ApplicationException(Mensaje);
                    }
                }
            }
        }

        /// <summary>
        /// Validar contiene parentesco API
        /// </summary>
        /// <param name="beneficiarioViewModel">NovedadViewModel</param>
        public void ValidarContieneBeneficiarioApi(NovedadViewModel beneficiarioViewModel)
        {
            // Same switch as the other Api validators. The remote answer is held in a local that
            // nothing reads, so the outcome arrives only as an exception.
            string UsaBDFOMAG = ConfigurationManager.AppSettings["UsaBDFOMAG"];
            if (UsaBDFOMAG == "S")
                ValidarContieneBeneficiario(beneficiarioViewModel);
            else
            {
                string url = ConfigurationManager.AppSettings["ApiFMUrl"];
                var uri = ConfigurationManager.AppSettings["ApiFMUriValidarContieneBeneficiario"];

                Task.Run(async () =>
                {
                    var lista = await ClienteApiGALBEDEX.ConsumirApiFM<NovedadViewModel, NovedadViewModel>(Motor, _conexionApi, MetodosHttpEnum.Post, beneficiarioViewModel, url, uri, null);
                }).GetAwaiter().GetResult();
            }
        }
        
        /// <summary>
        /// Cargar los datos del afiliado para la terminación laboral
        /// </summary>
        /// <param name="codProcesoNovedad">codigo del proceso de la novedad</param>
        /// <param name="codAfiliado">codigo afiliado</param>
        /// <returns>datos del afiliado de la novedad</returns>
        public NovedadViewModel CargarAfiliadoTerminacionLab(decimal codProcesoNovedad, decimal codAfiliado)
        {

            // Maps the afiliado like the other loaders, but finds it by its code passed as text.
            // CODTIPOAFILIADO comes from the novedad rather than from the afiliado.
            var novedadViewModel = new NovedadViewModel();

            using (AfiliadoPrc afiliadoPrc = new AfiliadoPrc(this.Motor))
            {
                Afiliado_MFM afiliado = afiliadoPrc.CargarAfiliado(codAfiliado.ToString());

                novedadViewModel.TIPODOCUMENTO = afiliado.CODTIPODOCUMENTO;
                novedadViewModel.NUMERODOCUMENTO = afiliado.NUMERODOCUMENTO;
                novedadViewModel.FECHANACIMIENTO = (afiliado.FECHANACIMIENTO != null ? afiliado.FECHANACIMIENTO.Value : DateTime.MinValue);
                novedadViewModel.CODSEXO = afiliado.CODSEXO;
                novedadViewModel.CODPARENTESCO = (afiliado.CODPARENTESCO != null ? afiliado.CODPARENTESCO.Value : 0);
                novedadViewModel.CODCIUDADNACIMIENTO = (afiliado.CODCIUDADNACIMIENTO != null ? afiliado.CODCIUDADNACIMIENTO.Value : 0);
                novedadViewModel.TELEFONO = afiliado.TELEFONO;
                novedadViewModel.CELULAR = afiliado.CELULAR;
                novedadViewModel.DIRECCIONCOMPLETA = afiliado.DIRECCION;
                novedadViewModel.GRUPOSANGUINEO = afiliado.GRUPOSANGUINEO;
                novedadViewModel.CODCIUDADRESIDENCIA = (afiliado.CODCIUDADRESIDENCIA != null ? afiliado.CODCIUDADRESIDENCIA.Value : 0);
                novedadViewModel.NOMBRE1 = afiliado.NOMBRE1;
                novedadViewModel.NOMBRE2 = afiliado.NOMBRE2;
                novedadViewModel.APELLIDO1 = afiliado.APELLIDO1;
                novedadViewModel.APELLIDO2 = afiliado.APELLIDO2;
                novedadViewModel.ESTADOCIVIL = (afiliado.CODESTADOCIVIL != null ? afiliado.CODESTADOCIVIL.Value : 0);
                novedadViewModel.EMAIL = afiliado.EMAIL;
                novedadViewModel.VERIFICAEMAIL = afiliado.EMAIL;
                novedadViewModel.CODTIPODISCAPACIDAD = (afiliado.CODTIPODISCAPACIDAD != null ? afiliado.CODTIPODISCAPACIDAD.Value : 0);
                novedadViewModel.CODGRADODISCAPACIDAD = (afiliado.CODGRADODISCAPACIDAD != null ? afiliado.CODGRADODISCAPACIDAD.Value : 0);
            }

            using (var procesoNovedadPrc = new ProcesoNovedadPrc(Motor))
            {
                ProcesoNovedad_MFM procesoNovedad = procesoNovedadPrc.Seleccionar(codProcesoNovedad);
                novedadViewModel.CODNOVEDAD = procesoNovedad.CODNOVEDAD;
                novedadViewModel.CODPROCESONOVEDAD = codProcesoNovedad;
                novedadViewModel.DECLAROTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIDEC"), "Configurar mensaje").ToString();
                novedadViewModel.AUTORIZATEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("NOVAFIAUT"), "Configurar mensaje").ToString();
                novedadViewModel.ESCERTIFICADODISCAPACIDADTEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("ESCERDIS"), "Configurar mensaje").ToString();
                using (NovedadPrc novedadPrc = new NovedadPrc(Motor))
                {
                    Novedad_MFM novedad = novedadPrc.Seleccionar(procesoNovedad.CODNOVEDAD);
                    novedadViewModel.CODESTADONOVEDAD = novedad.CODESTADONOVEDAD;
                    novedadViewModel.CODMOTIVODEVOLUCION = novedad.CODMOTIVODEVOLUCION;
                    novedadViewModel.MOTIVODEVOLUCIONDESCRIPCION = novedad.MOTIVODEVOLUCIONDESCRIPCION;
                    novedadViewModel.NUEVONUMERODOCUMENTO = novedad.NUEVONUMERODOCUMENTO;
                    // CODTIPOAFILIADO.Value throws InvalidOperationException when the novedad has
                    // none stored.
                    novedadViewModel.CODTIPOAFILIADO = novedad.CODTIPOAFILIADO.Value;
                }
            }

            return novedadViewModel;
        }

        /// <summary>
        /// Validar contiene parentesco
        /// </summary>
        /// <param name="novedadViewModel">NovedadViewModel</param>
        /// <param name="codEmpleadoM">codEmpleadoM</param>
        private void ValidarContieneBeneficiario(NovedadViewModel novedadViewModel, decimal codEmpleadoM)
        {
            // Starts from the caller's employee code. Configuration 6425 replaces it with
            // NUMERODOCUMENTOREF parsed as a decimal, so a non-numeric reference throws
            // FormatException.
            decimal? CODEMPLEADO = codEmpleadoM;
            string numeroDocumentoReferecia = "";

            using (NovedadPrc novedadPrc = new NovedadPrc(Motor))
            {
                Novedad_MFM novedad = novedadPrc.Seleccionar(novedadViewModel.CODNOVEDAD);
                numeroDocumentoReferecia = novedad.NUMERODOCUMENTOREF;

                if (Motor.LeerConfiguracion(6425, "S") == "S")
                    CODEMPLEADO = decimal.Parse(novedad.NUMERODOCUMENTOREF);

            }

            int numeroPadremadre = 0;
            // A null list skips both rules. Otherwise the rules are those of the public overload,
            // with the list loaded once and used for whichever branch applies.
            List<Afiliado_M> listaBeneficiarios = _afiliadoBD.ListaAfiliados(CODEMPLEADO.Value);

            if (listaBeneficiarios != null)
            {
                if (novedadViewModel.CODPARENTESCO.Equals(7))
                {
                    numeroPadremadre = listaBeneficiarios.Where(x => x.CODPARENTESCO != 7).Count();
                    if (numeroPadremadre > 0)
                    {
                        throw new ApplicationException("Está intentando ingresar Padre o Madre como Beneficiario y tiene Beneficiarios Registrados en Estado Activo.");
                    }
                }
                else
                {
                    // Counts only active ("1") relationship-7 afiliados of type 2. An inactive
                    // one, or one of another type, does not block the new beneficiary.
                    numeroPadremadre = listaBeneficiarios.Where(x => x.CODPARENTESCO == 7 && x.CODTIPOAFILIADO == 2 && x.ACTIVO == "1").Count();
                    if (numeroPadremadre > 0)
                    {
                        string Mensaje = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("MSJEBENPC"), "Configurar mensaje").ToString();

                        throw new ApplicationException(Mensaje);
                    }

                }
            }
        }

        /// <summary>
        /// Actualizar proteccion laboral para Multiplataforma
        /// </summary>
        /// <param name="modelo">ClaseAfiliacionMultiplataforma<Afiliado_MFM></param>
        /// <param name="motorPensionado">Motor de pensionado</param>
        public void ActualizarProteccionLaboralMP(ClaseAfiliacionMultiplataforma<Afiliado_MFM> modelo, EVROLIN.HG.BD.Motor motorPensionado = null)
        {
            // Runs as the callback given to AfiliadoTFMMultiinsercion. It uses motorPensionado
            // when supplied and this instance's Motor otherwise. Because that motor can differ
            // from the one behind _afiliadoBD, it builds its own AfiliadoBD, disposed at the end
            // of the block.
            using (AfiliadoBD afiliadoBD = new AfiliadoBD(motorPensionado ?? Motor))
            {
                Afiliado_MFM afiliado = afiliadoBD.ActualizarProteccionLaboral(modelo.Modelo.NUMERODOCUMENTO);

                // Types 1 and 4 also update the records under the afiliado's CODAFILIADO, the same
                // rule as the direct branch in NovedadBeneficiario.
                if (afiliado.CODTIPOAFILIADO == 1 || afiliado.CODTIPOAFILIADO == 4)
                {
                    afiliadoBD.ActualizarProteccionLaboralBene(afiliado.CODAFILIADO);
                }
            }
        }
        #endregion Publicos
    }
}
