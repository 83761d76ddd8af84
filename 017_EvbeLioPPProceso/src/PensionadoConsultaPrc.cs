/*
 * Gathers a pensioner's data for the inquiry screens and runs the confirmation of a pensioner's
 * link. It builds view models from the pensioner record, the related people, acts, the court
 * ruling, the document file, seizures and loan deductions. Confirmation normalizes monthly
 * allowances, closes the employee's previous link and copies loan deductions over. Database work
 * goes through a PensionadoConsultaBD kept for the object's life, with other BD helpers opened and
 * disposed per call. Prestation-level data goes through PensionadoConsultaAccionApiXVinculacion,
 * which either posts to a remote HTTP endpoint or runs PensionadoConsultaAccion locally, where a
 * switch hands each AccionApiTipo to a private loader.
 */
namespace EvbeLio.PP.Proceso
{
    using EvbeLio.PP.Modelo;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using EvbeLio.PE.Modelo;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Proceso;
    using EvbeLio.CL.BD;
    using EvbeLio.FM.BD;
    using System.IO;
    using EvbeLio.HG.Modelo;
    using EvbeLio.CL.Modelo;
    using PensionActo_MPE = FendaNo.Modelo.PE.PensionActo_MPE;
    using PensionadoRepresentante_MPP = FendaNo.Modelo.Pensionado.PensionadoRepresentante_MPP;
    using Pensionado_MPP = FendaNo.Modelo.Pensionado.Pensionado_MPP;
    using PrestacionDocPension_MPE = FendaNo.Modelo.PE.PrestacionDocPension_MPE;
    using TipoDocumentoPre_MPE = FendaNo.Modelo.PE.TipoDocumentoPre_MPE;
    using NovPeriodicaBD = EvbeLio.CL.BD.NovPeriodicaBD;
    using PeticionArchivo_M = FendaNo.Modelo.PE.PeticionArchivo_M;
    using EmbargoBD = EvbeLio.FM.BD.EmbargoBD;

    /// <summary>
    /// Takes Motor from BasePrc. Every data helper built in this class is given that same engine,
    /// so the engine must stay usable for as long as this object is used.
    /// </summary>
    public class PensionadoConsultaPrc : BasePrc
    {
        /// <summary>
        /// Shared data access used by most methods here. It is created in the constructor and
        /// released and set to null in Dispose, so this instance cannot be used after disposal.
        /// </summary>
        private BD.PensionadoConsultaBD _pensionadoConsultaBD;
        /// <summary>
        /// Used only to test whether a periodic novelty's concept is a loan deduction when active
        /// loans are filtered.
        /// </summary>
        private NovPeriodicaBD _novPeriodicaBD;

        public PensionadoConsultaPrc(Motor motor)
            : base(motor)
        {
            _pensionadoConsultaBD = new BD.PensionadoConsultaBD(Motor);
            _novPeriodicaBD = new NovPeriodicaBD(Motor);
        }

        /// <summary>
        /// Disposes the inquiry data access only when disposing is true. It nulls the field in both
        /// cases and then hands over to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _pensionadoConsultaBD.Dispose();
            }
            _pensionadoConsultaBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fills modelo.FiltroLista with the search results. The caller needs the S right on
        /// ConsultaPensionado. The flag sent to the data layer is false when the user also holds
        /// the coordinator right and true otherwise.
        /// </summary>
        public void CargarFiltro(PensionadoConsultaFiltro modelo)
        {
            // Permiso signals a denial by throwing, as the catch below relies on. A user without
            // this right therefore gets nothing from this method.
            Motor.Seguridad.Permiso("ConsultaPensionado", "S");
            bool esPensionado;
            // The coordinator right is probed by catching whatever Permiso throws. Any exception,
            // not only a denial, makes the user count as a non-coordinator.
            try
            {
                Motor.Seguridad.Permiso("CoordinadorConsultaPensionado", "U");
                esPensionado = false;
            }
            catch
            {
                esPensionado = true;
            }
            modelo.FiltroLista = _pensionadoConsultaBD.CargarFiltro(modelo, esPensionado, true);
        }

        public Pensionado_MPP SeleccionarPensionado(decimal numVinculacion)
        {
            return _pensionadoConsultaBD.SeleccionarPensionado(numVinculacion);
        }

        /// <summary>
        /// Some callers pass 0 when the pensioner has no pension code, and they treat a null result
        /// as a missing pension.
        /// </summary>
        public Pension_MPP SeleccionarPension(decimal codPension)
        {
            return _pensionadoConsultaBD.SeleccionarPension(codPension);
        }

        /// <summary>
        /// Builds the pensioner information model from three parts: the person's own record, the
        /// people related through the pension link, and the prestation data. It throws when the
        /// person record cannot be loaded. Type 1 is the type this class later treats as the
        /// causante, and type 2 is the type it treats as beneficiaries. For any other type, or when
        /// the needed link value is null, PensionadoOtrasPersonasLista stays null.
        /// </summary>
        public PensionadoInformacion_M CargarPensionadoInformacion(decimal numVinculacion)
        {
            var modelo = new PensionadoInformacion_M { NumVinculacion = numVinculacion };

            modelo.PensionadoPersona = _pensionadoConsultaBD.CargarPensionPersonaListaXVinculacion(numVinculacion);
            if (modelo.PensionadoPersona == null)
                throw new ApplicationException($"No fue posible obtener la información del pensionado. Número de vinculación: {numVinculacion}");
            // Holds the Pension part of the person record, not the pensioner part. Its
            // IDENTIFICADOR and ENLACEPRINCIPAL values tie a principal pension to the pensions
            // linked to it.
            var pensionado = modelo.PensionadoPersona.Pension;
            // The type 1 branch passes the pension's IDENTIFICADOR to the lookup by principal
            // link. The type 2 branch passes ENLACEPRINCIPAL to the lookup by identifier. Example:
            // a type 1 record with IDENTIFICADOR 40 queries principal link 40, and a type 2 record
            // with ENLACEPRINCIPAL 40 queries identifier 40.
            if (modelo.PensionadoPersona.Pensionado.CODPENSIONADOTIPO == 1 && pensionado.IDENTIFICADOR.HasValue)
            {
                modelo.PensionadoOtrasPersonasLista = _pensionadoConsultaBD.CargarPensionPersonaListaXEnlacePrincipal(pensionado.IDENTIFICADOR.Value);
            }
            else if (modelo.PensionadoPersona.Pensionado.CODPENSIONADOTIPO == 2 && pensionado.ENLACEPRINCIPAL.HasValue)
            {
                modelo.PensionadoOtrasPersonasLista = _pensionadoConsultaBD.CargarPensionPersonaListaXIdentificador(pensionado.ENLACEPRINCIPAL.Value);
            }

            // Without a prestation code there is nothing to request from the prestation side, so
            // PensionPrestacion stays null.
            if (pensionado.CODPRESTACION.HasValue)
            {
                // Sent through the router, so the configured cost centre is served by the remote
                // entity and every other centre is served in process.
                var respuesta = PensionadoConsultaAccionApiXVinculacion(numVinculacion, new PensionadoConsultaApiRequest_M
                { AccionApiTipo = AccionApiTipo.CargarPrestacionPension, CodPrestacion = pensionado.CODPRESTACION.Value });

                modelo.PensionPrestacion = respuesta.PensionPrestacion;
            }

            return modelo;
        }
        /// <summary>
        /// Reached only through PensionadoConsultaAccion, on the general engine. It first looks up
        /// the prestation to learn its entity. It then reads the pension-prestation data with that
        /// entity's engine, which it gets from PensionadoPrc. It returns null when the prestation
        /// is not found.
        /// </summary>
        private PensionPrestacion_M CargarPrestacionPension(Motor motorGeneral, decimal codPrestacion)
        {
            var prestacion = _pensionadoConsultaBD.CargarPrestacion(motorGeneral, codPrestacion);
            if (prestacion != null)
            {
                var motorEntidad = PensionadoPrc.ObtenerMotorEntidad(Motor, prestacion.CODENTIDAD);
                return _pensionadoConsultaBD.CargarPensionPrestacion(motorEntidad, codPrestacion);
            }
            else return null;
        }

        /// <summary>
        /// Builds the employee tab: the person summary, the type 2 beneficiaries, and the principal
        /// pension's active loan deductions that qualify for transfer. It calls
        /// CargarPensionadoInformacion, so it throws in the same cases.
        /// </summary>
        public PensionadoConsultaEmpleado CargarInformacionEmpleado(decimal numVinculacion)
        {
            var modelo = new PensionadoConsultaEmpleado { NumVinculacion = numVinculacion };

            var pensionadoInformacion = CargarPensionadoInformacion(numVinculacion);
            var persona = pensionadoInformacion.PensionadoPersona;
            // Residence is read from the latest survival document of this link. A separate
            // document data access is opened for the read.
            var residenciaUltDocEntrega = CargarResidenciaUltimoDocumento(numVinculacion);
            // Keeps only type 2 entries. The result stays null when no related list was loaded,
            // and both the Beneficiarios flag and the loop below handle that null.
            var beneficiarioLista = pensionadoInformacion.PensionadoOtrasPersonasLista?.Where(x => x.Pensionado.CODPENSIONADOTIPO == 2).ToList();
            // Loaded before the summary because Interdicto is S exactly when a representative
            // exists.
            modelo.PensionadoRepresentante = _pensionadoConsultaBD.CargarPensionadoRepresentante(numVinculacion);

            // ValorMesada uses the link detail's BASICO and falls back to MESADAFECHASOLICITUD
            // when the detail or its value is null. FechaFallecimiento is set only when the
            // retirement cause code is 5, and null for any other cause. The registry file fields
            // are always blank or null here. Ages are taken against the current local clock.
            modelo.PensionadoConsultaPersona = new PensionadoConsultaPersona
            {
                NumVinculacion = persona.Vinculacion.NUMVINCULACION,
                CodPension = persona.Pensionado.CODPENSION,
                CodEmpleado = persona.Empleado.CODEMPLEADO,
                TipoDocumento = persona.TipoDocumento,
                NumeroDocumento = persona.Empleado.NUMDOCUMENTO,
                Empleado = persona.EmpleadoVista.EMPLEADO,
                Edad = CalcularEdad(persona.Empleado.FECHANACIMIENTO, DateTime.Now),
                PensionadoTipo = persona.PensionadoTipo,
                CodPrestacion = persona.Pension.CODPRESTACION,
                TipoPrestacion = persona.TipoPrestacion,
                SituacionLaboral = persona.SituacionLaboral,
                EntidadTerritorial = persona.CentroCosto,
                FER = persona.Dependencia,
                NumeroRadicado = persona.Pension.NUMERORADICACIONFER,
                NumeroResolucion = persona.Pensionado.NUMACTOADMINISTRATIVO,
                FechaResolucion = persona.Pensionado.FECHAACTOADMINISTRATIVO,
                FechaStatus = persona.Vinculacion.POSESIONFECHA,
                ValorMesada = persona.VinculacionDet?.BASICO ?? persona.Pension.MESADAFECHASOLICITUD,
                ValorMesadaFechaStatus = persona.Pension.MESADAFECHASTATUS,
                FechaEfectividad = persona.Pension.FECHAEFECTIVA,
                ValorMesadaFechaEfectividad = persona.Pensionado.VALORMESADAFECHAEFECTIVIDAD,
                FechaIngresoNomina = persona.Vinculacion.FECHAINGRESONOMINA,
                Beneficiarios = beneficiarioLista != null && beneficiarioLista.Any() ? "S" : "N",
                FechaFallecimiento = persona.Vinculacion.CODCAUSARETIRO == 5 ? persona.Vinculacion.RETIROFECHA : null,
                NumeroArchivoRegistraduria = "",
                FechaCruceRegistraduria = null,
                FechaRetiro = persona.Vinculacion.RETIROFECHALIQ,
                MotivoRetiro = persona.CausaRetiro,
                Interdicto = modelo.PensionadoRepresentante != null ? "S" : "N",
                Banco = persona.Banco,
                Sucursal = persona.Sucursal,
                NumeroCuenta = persona.CuentaBancaria?.NUMCUENTA,
                TipoCuenta = persona.CuentaTipo,
                VinculacionEstado = persona.VinculacionEstado,
                PorcentajeInvalidez = persona.Pensionado.PORCENTAJEINVALIDEZ,
                Residencia = residenciaUltDocEntrega,
                Discapacidad = persona.TieneDiscapacidad,
                FechaIngresoPensionado = persona.Vinculacion.FECHACREACION,
                FechaEstructuracion = persona.Pensionado.FECHAESTRUCTURACION,
                FechaDictamen = persona.Pensionado.FECHADICTAMEN,
            };

            // Always assigned, so callers get an empty list rather than null when there are no
            // beneficiaries.
            modelo.PensionadoConsultaBeneficiarioLista = new List<PensionadoConsultaBeneficiario>();
            foreach (var item in beneficiarioLista ?? new List<PensionadoPersona_M>())
            {
                modelo.PensionadoConsultaBeneficiarioLista.Add(
                    new PensionadoConsultaBeneficiario
                    {
                        CodEmpleado = item.Empleado.CODEMPLEADO,
                        NumVinculacion = item.Vinculacion.NUMVINCULACION,
                        TipoDocumento = item.TipoDocumento,
                        NumeroDocumento = item.Empleado.NUMDOCUMENTO,
                        Beneficiario = item.EmpleadoVista.EMPLEADO,
                        PorcentajeMesada = item.Pensionado.PORCENTAJEPARTICIPACION,
                        ValorMesada = item.VinculacionDet?.BASICO ?? item.Pension.MESADAFECHASOLICITUD,
                        Edad = CalcularEdad(item.Empleado.FECHANACIMIENTO, DateTime.Now)
                    });
            }

            // Starts empty and stays empty unless the pension is linked to a principal one.
            modelo.ListaLibranzasActivas = new List<NovPeriodica_M>();
            // A null ENLACEPRINCIPAL becomes 0, which is treated as having no principal pension.
            var codPension = persona.Pension.ENLACEPRINCIPAL ?? 0;
            if (codPension != 0)
            {
                // The current prestation type is passed as text because it serves as the alias key
                // when deciding which loans may move.
                modelo.ListaLibranzasActivas = ObtenerLibranzasActPensionado(
                    persona.Empleado.CODEMPLEADO, codPension,
                persona.Pension.CODTIPOPRESTACION.ToString(), persona.Pensionado.CODPENSIONADOTIPO);
            }
            return modelo;
        }

        /// <summary>
        /// Returns the principal pension's active loan deductions that may pass to this pension.
        /// Both aliases are keyed by the current prestation type and hold comma-separated codes,
        /// and -1 is returned when an alias is missing. Loans are kept only when the principal's
        /// prestation type is listed (or 0 is listed, which accepts any type) and the pensioner
        /// type is listed. Example: TRASLIBRATIPPEN '0' and TRALIBTIPPENYPENDO '2' select loans for
        /// a type 2 pensioner but not for a type 1 pensioner.
        /// </summary>
        private List<NovPeriodica_M> ObtenerLibranzasActPensionado(decimal codEmpleado, decimal enlacePrincipal, string codTipoPrestacionActual, decimal codTipoPensionado)
        {
            var libranzaActivas = new List<NovPeriodica_M>();
            // The principal pension is looked up by identifier. When it is not found, the list
            // stays empty and nothing carries over.
            var pensionEnlace = _pensionadoConsultaBD.SeleccionarPensionXIdentificador(enlacePrincipal);
            if (pensionEnlace != null)
            {
                // decimal.Parse throws on any entry that is not numeric, so a malformed alias
                // stops the calling operation.
                var codTipoPrestacionTraslado = Motor.LeerAliasNumero("TRASLIBRATIPPEN", codTipoPrestacionActual, "-1").Split(',').Select(decimal.Parse).ToList();
                var codTipoPensionadoTraslado = Motor.LeerAliasNumero("TRALIBTIPPENYPENDO", codTipoPrestacionActual, "-1").Split(',').Select(decimal.Parse).ToList();
                if ((codTipoPrestacionTraslado.Contains(0) || codTipoPrestacionTraslado.Contains(pensionEnlace.CODTIPOPRESTACION)) && codTipoPensionadoTraslado.Contains(codTipoPensionado))
                {
                    libranzaActivas = _pensionadoConsultaBD.ObtenerLibranzasActPensionado(codEmpleado, enlacePrincipal);
                    // Keeps only rows whose concept the periodic-novelty data layer reports as a
                    // loan deduction. This makes one lookup per row.
                    libranzaActivas = libranzaActivas.Where(x => _novPeriodicaBD.EsConceptoLibranza(x.CodConcepto)).ToList();
                }
            }
            return libranzaActivas;
        }

        /// <summary>
        /// Opens its own document data access and disposes it before the value is returned.
        /// </summary>
        private string CargarResidenciaUltimoDocumento(decimal numVinculacion)
        {
            using (BD.PensionDocumentoBD pensionDocumentoBD = new BD.PensionDocumentoBD(Motor))
            {
                return pensionDocumentoBD.CargarResidenciaUltimoDocumentoSupervivencia(numVinculacion);
            }
        }

        /// <summary>
        /// The list holds pension codes, matching how ActualizarUsuarioAsignado is called elsewhere
        /// with CODPENSION. The same user is written to each code, one update per code. No
        /// permission check is made here, and an empty list changes nothing.
        /// </summary>
        public void AsignarRepartoMasivo(List<decimal> pensiones, string usuarioAsig)
        {
            foreach (var item in pensiones)
            {
                _pensionadoConsultaBD.ActualizarUsuarioAsignado(item, usuarioAsig);
            }

        }

        /// <summary>
        /// Only coordinators may load the distribution filter; Permiso throws for anyone else.
        /// </summary>
        public List<PensionadoConsultaFiltroItem> CargarFiltroReparto(PensionadoConsultaFiltroReparto filtro)
        {
            Motor.Seguridad.Permiso("CoordinadorConsultaPensionado", "U");
            return _pensionadoConsultaBD.CargarFiltroReparto(filtro);
        }

        /// <summary>
        /// Beneficiary counterpart of CargarInformacionEmpleado. It builds the same person summary,
        /// with Beneficiarios fixed to N and PorcentajeParticipacion added. It also adds the
        /// causante found among the related people. Loan deductions are not loaded here.
        /// </summary>
        public PensionadoConsultaEmpleado CargarInformacionBeneficiario(decimal numVinculacion)
        {
            var modelo = new PensionadoConsultaEmpleado { NumVinculacion = numVinculacion };

            var pensionadoInformacion = CargarPensionadoInformacion(numVinculacion);
            var persona = pensionadoInformacion.PensionadoPersona;
            var residenciaUltDocEntrega = CargarResidenciaUltimoDocumento(numVinculacion);
            modelo.PensionadoRepresentante = _pensionadoConsultaBD.CargarPensionadoRepresentante(numVinculacion);

            modelo.PensionadoConsultaPersona = new PensionadoConsultaPersona
            {
                NumVinculacion = persona.Vinculacion.NUMVINCULACION,
                CodPension = persona.Pensionado.CODPENSION,
                CodEmpleado = persona.Empleado.CODEMPLEADO,
                TipoDocumento = persona.TipoDocumento,
                NumeroDocumento = persona.Empleado.NUMDOCUMENTO,
                Empleado = persona.EmpleadoVista.EMPLEADO,
                Edad = CalcularEdad(persona.Empleado.FECHANACIMIENTO, DateTime.Now),
                PensionadoTipo = persona.PensionadoTipo,
                CodPrestacion = persona.Pension.CODPRESTACION,
                TipoPrestacion = persona.TipoPrestacion,
                SituacionLaboral = persona.SituacionLaboral,
                EntidadTerritorial = persona.CentroCosto,
                FER = persona.Dependencia,
                NumeroRadicado = persona.Pension.NUMERORADICACIONFER,
                NumeroResolucion = persona.Pensionado.NUMACTOADMINISTRATIVO,
                FechaResolucion = persona.Pensionado.FECHAACTOADMINISTRATIVO,
                FechaStatus = persona.Vinculacion.POSESIONFECHA,
                ValorMesada = persona.VinculacionDet?.BASICO ?? persona.Pension.MESADAFECHASOLICITUD,
                ValorMesadaFechaStatus = persona.Pension.MESADAFECHASTATUS,
                FechaEfectividad = persona.Pension.FECHAEFECTIVA,
                ValorMesadaFechaEfectividad = persona.Pensionado.VALORMESADAFECHAEFECTIVIDAD,
                FechaIngresoNomina = persona.Vinculacion.FECHAINGRESONOMINA,
                Beneficiarios = "N",
                FechaFallecimiento = persona.Vinculacion.CODCAUSARETIRO == 5 ? persona.Vinculacion.RETIROFECHA : null,
                NumeroArchivoRegistraduria = "",
                FechaCruceRegistraduria = null,
                FechaRetiro = persona.Vinculacion.RETIROFECHALIQ,
                MotivoRetiro = persona.CausaRetiro,
                Interdicto = modelo.PensionadoRepresentante != null ? "S" : "N",
                Banco = persona.Banco,
                Sucursal = persona.Sucursal,
                NumeroCuenta = persona.CuentaBancaria?.NUMCUENTA,
                TipoCuenta = persona.CuentaTipo,
                VinculacionEstado = persona.VinculacionEstado,
                PorcentajeParticipacion = persona.Pensionado.PORCENTAJEPARTICIPACION,
                PorcentajeInvalidez = persona.Pensionado.PORCENTAJEINVALIDEZ,
                Residencia = residenciaUltDocEntrega,
                Discapacidad = persona.TieneDiscapacidad,
                FechaIngresoPensionado = persona.Vinculacion.FECHACREACION,
                FechaEstructuracion = persona.Pensionado.FECHAESTRUCTURACION,
                FechaDictamen = persona.Pensionado.FECHADICTAMEN,
            };


            // For a type 2 pensioner the related list comes from the lookup by identifier, so the
            // first type 1 entry is taken as the causante. When there is none, or no list was
            // loaded, Causante stays null.
            var causante = pensionadoInformacion.PensionadoOtrasPersonasLista?.FirstOrDefault(x => x.Pensionado.CODPENSIONADOTIPO == 1);
            if (causante != null)
            {
                modelo.Causante = new PensionadoConsultaPersona
                {
                    NumVinculacion = causante.Vinculacion.NUMVINCULACION,
                    CodEmpleado = causante.Empleado.CODEMPLEADO,
                    TipoDocumento = causante.TipoDocumento,
                    NumeroDocumento = causante.Empleado.NUMDOCUMENTO,
                    Empleado = causante.EmpleadoVista.EMPLEADO,
                    VinculacionEstado = causante.VinculacionEstado,
                };
            }

            return modelo;
        }

        /// <summary>
        /// Counts whole years between the dates and subtracts one when the birthday has not yet
        /// arrived in fechaEdad's year. Example: a person born on 15 August and checked on 14
        /// August, 24 years later, gives 24 - 1 = 23; on 15 August it gives 24. Someone born on 29
        /// February ages only on 1 March in non-leap years.
        /// </summary>
        private int CalcularEdad(DateTime fechaNacimiento, DateTime fechaEdad)
        {
            var edad = fechaEdad.Year - fechaNacimiento.Year;
            if (fechaEdad.Month < fechaNacimiento.Month
                || (fechaEdad.Month == fechaNacimiento.Month && fechaEdad.Day < fechaNacimiento.Day))
                edad--;
            return edad;
        }

        /// <summary>
        /// Returns null when the pension has no prestation code. Otherwise it fetches the act list
        /// through the router and downloads each act file as Base64 from the NAS repository, one
        /// download per act.
        /// </summary>
        public PensionadoConsultaActos CargarInformacionActos(decimal numVinculacion)
        {
            var modelo = new PensionadoConsultaActos { NumVinculacion = numVinculacion };

            var pensionadoInformacion = CargarPensionadoInformacion(numVinculacion);
            // The full information load runs first, so a missing person record throws before this
            // check is reached.
            if (!pensionadoInformacion.PensionadoPersona.Pension.CODPRESTACION.HasValue)
                return null;
            var respuesta = PensionadoConsultaAccionApiXVinculacion(numVinculacion, new PensionadoConsultaApiRequest_M
            {
                AccionApiTipo = AccionApiTipo.CargarPensionActoLista,
                CodPrestacion = pensionadoInformacion.PensionadoPersona.Pension.CODPRESTACION.Value
            });

            var lista = respuesta.PensionActoLista;
            modelo.PensionadoConsultaActoLista = new List<PensionadoConsultaActo>();
            var repositorioNAS = new RepositorioNASPrc();
            // A null act list in the response yields an empty list rather than null.
            foreach (var item in lista ?? new List<PensionActo_MPE>())
            {
                modelo.PensionadoConsultaActoLista.Add(new PensionadoConsultaActo
                {
                    CodActoAdministrativo = item.CODPENSIONACTO,
                    Nombre = item.NOMBREARCHIVO,
                    NombreOriginal = item.NOMBREARCHIVOORIGINAL,
                    Ruta = item.RUTA,
                    Archivo = repositorioNAS.DescargarDocumentoBase64(item.RUTA, item.NOMBREARCHIVO),
                });
            }
            return modelo;
        }

        /// <summary>
        /// Reached only through PensionadoConsultaAccion, on the general engine.
        /// </summary>
        private List<PensionActo_MPE> CargarPensionActoLista(Motor motorGeneral, decimal codPrestacion)
        {
            return _pensionadoConsultaBD.CargarPensionActoLista(motorGeneral, codPrestacion);
        }

        /// <summary>
        /// Throws when the pensioner, the pension or the prestation code is missing, and again when
        /// no ruling is linked. CargarInformacionExpediente returns null for the same missing data
        /// instead of throwing.
        /// </summary>
        public PensionadoConsultaFallo CargarInformacionFallo(decimal numVinculacion)
        {
            var pensionado = SeleccionarPensionado(numVinculacion);
            // The null-conditional with 0 avoids dereferencing a missing pensioner; the check
            // below rejects that case in any event.
            var pension = SeleccionarPension(pensionado?.CODPENSION ?? 0);
            if (pensionado == null || pension == null || pension.CODPRESTACION == null)
                throw new ApplicationException("La pension no tiene un código prestacion para el seguimiento del fallo.");

            var respuesta = PensionadoConsultaAccionApiXVinculacion(numVinculacion, new PensionadoConsultaApiRequest_M
            { AccionApiTipo = AccionApiTipo.ObtenerModeloFallo, CodPrestacion = pension.CODPRESTACION.Value });

            var pensionadoFallo = respuesta.PensionadoConsultaFallo;
            if (pensionadoFallo == null)
                throw new ApplicationException("La pension no tiene un fallo vinculado.");

            return pensionadoFallo;
        }

        /// <summary>
        /// Reached only through PensionadoConsultaAccion, on the general engine.
        /// </summary>
        private PensionadoConsultaFallo ObtenerModeloFallo(Motor motorGeneral, decimal codPrestacion)
        {
            return _pensionadoConsultaBD.ObtenerModeloFallo(motorGeneral, codPrestacion);
        }

        /// <summary>
        /// Builds the document file. It holds the prestation's documents with their type names and
        /// Base64 content, plus the other documents with their raw bytes. Returns null when the
        /// pensioner, the pension or the prestation code is missing.
        /// </summary>
        public PensionadoConsultaExpediente CargarInformacionExpediente(decimal numVinculacion)
        {
            var modelo = new PensionadoConsultaExpediente { NumVinculacion = numVinculacion };

            var pensionado = SeleccionarPensionado(numVinculacion);
            var pension = SeleccionarPension(pensionado?.CODPENSION ?? 0);
            if (pensionado == null || pension == null || pension.CODPRESTACION == null)
                return null;
            var respuesta = PensionadoConsultaAccionApiXVinculacion(numVinculacion, new PensionadoConsultaApiRequest_M
            { AccionApiTipo = AccionApiTipo.CargarPensionDocumentoListas, CodPrestacion = pension.CODPRESTACION.Value });

            // Item1 is the document list, Item2 the document type catalogue and Item3 the other
            // documents, in the order CargarPensionDocumentoListas builds the tuple.
            var pensionDocumentoLista = respuesta.TuplaDocumentoListas.Item1;
            var tipoDocumentoPreLista = respuesta.TuplaDocumentoListas.Item2;


            modelo.ConsultaExpedienteDocumentoLista = new List<ConsultaExpedienteDocumento>();
            var repositorioNAS = new RepositorioNASPrc();
            // The repository path is Pension, then the prestation code formatted with '#0', then
            // RUTA. The '#0' format drops decimals, so prestation 123 becomes '123'. The type name
            // is matched in the catalogue by code and is null when the catalogue or a match is
            // missing.
            foreach (var item in pensionDocumentoLista)
            {
                modelo.ConsultaExpedienteDocumentoLista.Add(
                    new ConsultaExpedienteDocumento
                    {
                        CodPrestacion = item.CODPRESTACION,
                        CodDocumento = item.CODTIPODOCUMENTOPRE,
                        Nombre = item.NOMBRE,
                        NombreOriginal = item.NOMBREORIGINAL,
                        Ruta = item.RUTA,
                        Archivo = repositorioNAS.DescargarDocumentoBase64(Path.Combine("Pension", item.CODPRESTACION.ToString("#0"),
                               item.RUTA), item.NOMBRE),
                        TipoDocumentoPre = tipoDocumentoPreLista?.FirstOrDefault(x => x.CODTIPODOCUMENTOPRE == item.CODTIPODOCUMENTOPRE)?.TIPODOCUMENTOPRE,
                    });
            }


            modelo.PreOtroDocumentoLista = respuesta.TuplaDocumentoListas.Item3;

            // Each other document is read fully into memory and wrapped in a PeticionArchivo with
            // CODPETICION 0 and ESTADO T.
            foreach (var item in modelo.PreOtroDocumentoLista ?? new List<PreOtroDocumentoItem_M>())
            {
                Stream documentoStream = repositorioNAS.DescargarDocumento(item.PreOtroDocumento.RUTA, item.PreOtroDocumento.NOMBRE);
                item.PeticionArchivo = new PeticionArchivo_M();
                item.PeticionArchivo.CODPETICION = 0;
                // PETICION is the original name up to the first dot, and FORMATO is the text after
                // the last dot. Example: 'acta.final.pdf' gives 'acta' and 'pdf'. A name with no
                // dot gives the whole name for both.
                item.PeticionArchivo.PETICION = item.PreOtroDocumento.NOMBREORIGINAL.Split('.')[0];
                item.PeticionArchivo.FORMATO = item.PreOtroDocumento.NOMBREORIGINAL.Split('.')[item.PreOtroDocumento.NOMBREORIGINAL.Split('.').Length - 1];
                item.PeticionArchivo.ESTADO = "T";
                // The repository stream is copied into a buffer so the model carries the bytes
                // themselves.
                using (MemoryStream ms = new MemoryStream())
                {
                    documentoStream.CopyTo(ms);
                    item.PeticionArchivo.ARCHIVOBYTE = ms.ToArray();
                }
            }

            return modelo;
        }

        /// <summary>
        /// Runs on the general engine and returns the three lists in one tuple so they can travel
        /// as a single response field. The other-documents list comes from a PrestacionBD that is
        /// opened and disposed here.
        /// </summary>
        private Tuple<List<PrestacionDocPension_MPE>, List<TipoDocumentoPre_MPE>, List<PreOtroDocumentoItem_M>> CargarPensionDocumentoListas(Motor motorGeneral, decimal codPrestacion)
        {
            var pensionDocumentoLista = _pensionadoConsultaBD.CargarPensionDocumentoLista(motorGeneral, codPrestacion);
            var tipoDocumentoPreLista = _pensionadoConsultaBD.CargarTipoDocumentoPreLista(motorGeneral);
            List<PreOtroDocumentoItem_M> preOtroDocumentoLista = null;
            using (var prestacionBD = new PE.BD.PrestacionBD(motorGeneral))
            {
                preOtroDocumentoLista = prestacionBD.CargarPreOtroDocumentoLista(codPrestacion);
            }
            return new Tuple<List<PrestacionDocPension_MPE>, List<TipoDocumentoPre_MPE>, List<PreOtroDocumentoItem_M>>(pensionDocumentoLista, tipoDocumentoPreLista, preOtroDocumentoLista);


        }

        /// <summary>
        /// Confirms a pensioner's link. When the payroll schedule for pensioner novelties is
        /// closed, PEN_NUENOMFUT (default S) either moves the work to the next period and sets the
        /// returned message, or the method throws. With an unconfirmed link detail, it confirms
        /// that detail, re-projects the later allowances and confirms the link. Without one, it
        /// confirms using the latest detail. In both cases it then closes the previous link and
        /// copies loan deductions. It returns an empty string unless the period moved.
        /// </summary>
        public string Confirmar(decimal numVinculacion)
        {
            var huboCambioFechas = false;
            string mensaje = string.Empty;
            using (PensionadoPrc pensionadoPrc = new PensionadoPrc(Motor))
            using (BD.PensionadoBD pensionadoBD = new BD.PensionadoBD(Motor))
            using (UtilHGBD utilHGBD = new UtilHGBD(Motor))
            {
                var estadoCronograma = utilHGBD.CronogramaNovedad(enumNovedadTipo.PENSIONADOS);
                if (!estadoCronograma.ObtenerEstado())
                {
                    if (Motor.LeerConfiguracion2EF("PEN_NUENOMFUT", "S") == "S")
                    {
                        // From here on, the period dates are taken from the next period instead of
                        // the current one. This applies both to confirmation and to closing the
                        // previous link.
                        huboCambioFechas = true;
                        mensaje = Motor.LeerMensaje("PEN_NUNOFU", "El Cronograma se encuentra cerrado por fechas, la prestación ingresará en la próxima nómina.");
                    }
                    else throw new ApplicationException("Lamentablemente, no es posible confirmar la incorporación de esta novedad en el cronograma actual, ya que se encuentra fuera del alcance del cronograma actual.");
                }
                // Uses PensionadoPrc's lookup; the pension is then read through this class.
                var pensionado = pensionadoPrc.SeleccionarPensionado(numVinculacion);
                if (pensionado == null)
                    throw new ApplicationException("No fue posible obtener la información del pensionado para confirmar la vinculación.");
                
                var pension = SeleccionarPension(pensionado.CODPENSION ?? 0);
                if (pension == null)
                    throw new ApplicationException("No fue posible obtener la información de la pensión para confirmar la vinculación.");

                // An unconfirmed detail means new allowance values are pending. They must be
                // confirmed, and the allowances from its start date onward must be recalculated.
                var vinculacionDetNoConf = _pensionadoConsultaBD.SeleccionarVinculacionDetNoConfirmada(numVinculacion);
                if (vinculacionDetNoConf != null)
                {
                    var fechaIni = vinculacionDetNoConf.FECHAINI.Value;
                    // The detail is confirmed before the list is reloaded, so the list below
                    // reflects the confirmed state.
                    using (Confirmar confirmar = new Confirmar(Motor))
                    {
                        confirmar.Ejecutar(vinculacionDetNoConf.NUMVINCULACION, vinculacionDetNoConf.VINCULACIONDET);
                    }
                    var vinculacionDetLista = pensionadoBD.SeleccionarVinculacionDetLista(numVinculacion);
                    // Picks the base detail for projection. This is the last detail, in list
                    // order, that starts at least one day before the unconfirmed one, or else the
                    // last one that starts on or before it, which can be the unconfirmed detail
                    // itself. Example: with details starting on days 1 and 10 and the unconfirmed
                    // one on day 10, day 1 is chosen. If only day 10 exists, the fallback takes
                    // it.
                    var vinculacionDetAnterior = vinculacionDetLista?.LastOrDefault(x => x.FECHAINI.Value <= fechaIni.AddDays(-1));
                    if (vinculacionDetAnterior == null)
                    {
                        vinculacionDetAnterior = vinculacionDetLista?.LastOrDefault(x => x.FECHAINI.Value <= fechaIni);
                        if (vinculacionDetAnterior == null)
                            throw new ApplicationException("No fue posible cargar la ultima novedad de planta a la fecha de corte para la actualización de mesadas");
                    }


                    DateTime fechaIniFrecuencia;
                    DateTime fechaFinFrecuencia;
                    // The period dates come from the base detail's frequency and are moved forward
                    // when the schedule was closed.
                    CargarFechasFrecuencia(vinculacionDetAnterior, huboCambioFechas, out fechaIniFrecuencia, out fechaFinFrecuencia);

                    // Each detail starting on or after the unconfirmed one gets an allowance
                    // projected from the base detail's date, value and scheme up to its own start
                    // date. That allowance is split into records by validity and normalized from
                    // the period start.
                    foreach (var itemVinNueva in vinculacionDetLista.Where(x => x.FECHAINI.Value >= fechaIni))
                    {
                        var valorRecalculado = pensionadoPrc.ProyectarMesada(vinculacionDetAnterior.FECHAINI.Value,
                                    vinculacionDetAnterior.BASICO, vinculacionDetAnterior.CODESQUEMA,
                                    itemVinNueva.FECHAINI.Value);

                        var pensionRegistroLista = pensionadoPrc.ObtenerRegistroXVigenciaLista(itemVinNueva.FECHAINI.Value,
                                        itemVinNueva.FECHAFIN, valorRecalculado,
                                        vinculacionDetAnterior.CODESQUEMA);
                        // A fresh data access is opened for each detail and disposed after its
                        // normalization.
                        using (BD.PensionadoConsultaBD pensionadoConsultaBD = new BD.PensionadoConsultaBD(Motor))
                        {
                            pensionadoConsultaBD.NormalizarMesadas(itemVinNueva, pensionRegistroLista, valorRecalculado, fechaIniFrecuencia);
                        }
                    }

                    // Confirmation follows normalization, so it sees the recalculated allowances.
                    ConfirmarVinculacion(numVinculacion, pension, fechaIniFrecuencia, fechaFinFrecuencia);

                    // A failure to activate the bank account propagates only when CBACTERRACT
                    // (default S) is S. Otherwise it is ignored and the confirmation stands.
                    try
                    {
                        _pensionadoConsultaBD.ActivarCuentaBancaria(numVinculacion);
                    }
                    catch (Exception e)
                    {
                        var bloqueanteErrorActCB = Motor.LeerConfiguracion2("CBACTERRACT", "S") == "S";
                        if (bloqueanteErrorActCB)
                            throw new ApplicationException("Error activando la cuenta bancaria no confirmada: " + e.Message);
                    }
                }
                else
                {
                    // With no pending detail, the latest detail supplies the frequency. When there
                    // is no detail at all, nothing is confirmed here, but the steps below still
                    // run.
                    var vinculacionDet = _pensionadoConsultaBD.SeleccionarUltimaVinculacionDet(numVinculacion);
                    if (vinculacionDet != null)
                    {
                        DateTime fechaIniFrecuencia;
                        DateTime fechaFinFrecuencia;
                        CargarFechasFrecuencia(vinculacionDet, huboCambioFechas, out fechaIniFrecuencia, out fechaFinFrecuencia);
                        ConfirmarVinculacion(numVinculacion, pension, fechaIniFrecuencia, fechaFinFrecuencia);
                    }
                }


                // These two steps run in both branches. The closing step borrows the PensionadoBD
                // and UtilHGBD opened by this method's using block.
                CerrarVinculacionAnterior(numVinculacion, pensionadoBD, utilHGBD, huboCambioFechas);
                TrasladarLibranzaPensionado(numVinculacion);

                return mensaje;
            }
        }

        /// <summary>
        /// With usarFrecuenciaFutura the period is one month starting the day after the frequency's
        /// current end. Example: an end of 31 January gives 1 February to 28 or 29 February (1
        /// February plus one month minus one day). Otherwise the frequency's current start and end
        /// are used as stored.
        /// </summary>
        private void CargarFechasFrecuencia(VinculacionDet_MPP vinculacionDet, bool usarFrecuenciaFutura, out DateTime fechaIniFrecuencia, out DateTime fechaFinFrecuencia)
        {
            using (UtilHGBD utilHGBD = new UtilHGBD(Motor))
            {
                if (usarFrecuenciaFutura)
                {
                    fechaIniFrecuencia = utilHGBD.FrecuenciaFechaFin(vinculacionDet.CODFRECUENCIA).AddDays(1);
                    fechaFinFrecuencia = fechaIniFrecuencia.AddMonths(1).AddDays(-1);
                }
                else
                {
                    fechaIniFrecuencia = utilHGBD.FrecuenciaFechaIni(vinculacionDet.CODFRECUENCIA);
                    fechaFinFrecuencia = utilHGBD.FrecuenciaFechaFin(vinculacionDet.CODFRECUENCIA);
                }
            }
        }

        /// <summary>
        /// Prestation types listed in PEN_CODTIPPREIND (comma-separated, default 0) are confirmed
        /// as indemnities, using the latest link detail and both period dates. An indemnity with no
        /// detail is skipped without error. Every other type is confirmed with the period start
        /// only.
        /// </summary>
        private void ConfirmarVinculacion(decimal numVinculacion, Pension_MPP pension, DateTime fechaIniFrecuencia, DateTime fechaFinFrecuencia)
        {
            var codigosTipPrestacion = Motor.LeerConfiguracion2EF("PEN_CODTIPPREIND", "0");
            var codTipoPrestacionIndeminizacion = UtilHG.TextoXListaDecimal(codigosTipPrestacion, ',');
            if (codTipoPrestacionIndeminizacion.Contains(pension.CODTIPOPRESTACION))
            {
                var vinculacionDetIndeminizacion = _pensionadoConsultaBD.SeleccionarUltimaVinculacionDet(numVinculacion);
                if (vinculacionDetIndeminizacion != null)
                {
                    _pensionadoConsultaBD.ConfirmarVinculacionIndemnizacion(numVinculacion, fechaIniFrecuencia, fechaFinFrecuencia,
                        vinculacionDetIndeminizacion.VINCULACIONDET, pension.CODPENSION);
                }
            }
            else
            {
                _pensionadoConsultaBD.ConfirmarVinculacion(numVinculacion, fechaIniFrecuencia);
            }
        }

        /// <summary>
        /// Reloads the information after confirmation. When the pension links to a principal one,
        /// it copies the principal's qualifying active loans onto the current link, using the same
        /// selection as the employee view.
        /// </summary>
        private void TrasladarLibranzaPensionado(decimal numVinculacionActual)
        {
            var pensionadoConsultaInfo = CargarPensionadoInformacion(numVinculacionActual);
            var persona = pensionadoConsultaInfo.PensionadoPersona;
            var codPension = persona.Pension.ENLACEPRINCIPAL ?? 0;
            if (codPension != 0)
            {
                var libranzaActivas = ObtenerLibranzasActPensionado(
                    persona.Empleado.CODEMPLEADO, codPension,
                persona.Pension.CODTIPOPRESTACION.ToString(), persona.Pensionado.CODPENSIONADOTIPO);

                if (libranzaActivas != null && libranzaActivas.Any())
                {
                    _pensionadoConsultaBD.InsertarLibranza(libranzaActivas, numVinculacionActual);
                }
            }
        }

        /// <summary>
        /// Closes the employee's previous link when the prestation procedure's configuration has
        /// RETIROVINCULACIONACTUAL set to S. It returns without changes in three cases: there is no
        /// latest detail for the current link, there is no earlier link by payroll entry date, or
        /// the prestation type is listed in PENTIPO_VALCAMRET while the earlier link already has a
        /// retirement date. Any exception is rethrown wrapped with a message prefix. The helpers
        /// passed in belong to the caller and are not disposed here.
        /// </summary>
        public void CerrarVinculacionAnterior(decimal numVinculacionActual, BD.PensionadoBD pensionadoBD, UtilHGBD utilHGBD, bool usarFrecuenciaFutura)
        {
            try
            {
                var prestacionTramiteConfig = pensionadoBD.ObtenerPrestacionTramiteConfig(numVinculacionActual);
                if (prestacionTramiteConfig?.RETIROVINCULACIONACTUAL == "S")
                {
                    var vinculacionDetActual = _pensionadoConsultaBD.SeleccionarUltimaVinculacionDet(numVinculacionActual);
                    if (vinculacionDetActual == null)
                        return;

                    var vinculacionLista = pensionadoBD.SeleccionarVinculacionLista(vinculacionDetActual.CODEMPLEADO);
                    // An employee with no links at all is an error. An employee whose only link is
                    // the current one simply finds no previous link below.
                    if (vinculacionLista == null || !vinculacionLista.Any())
                        throw new ApplicationException(string.Format("No fue posible cargar la lista de vinculaciones del empleado {0}",
                            vinculacionDetActual.CODEMPLEADO));

                    var vinculacionActual = vinculacionLista.FirstOrDefault(x => x.NUMVINCULACION == numVinculacionActual);
                    // The previous link is the last one, in list order, whose payroll entry date
                    // comes before the current link's.
                    var vinculacionAnterior = vinculacionLista.LastOrDefault(x => x.FECHAINGRESONOMINA < vinculacionActual.FECHAINGRESONOMINA);
                    if (vinculacionAnterior == null)
                        return;

                    // The retirement cause must be numeric. The empty default makes a missing
                    // setting fail here instead of writing a blank cause.
                    var codCausaRetiro = Motor.LeerConfiguracion2EF("PENRETVINANT_CAURET", "");
                    if (!Validar.EsNumero(codCausaRetiro))
                        throw new ApplicationException("No fue posible identificar el código de causa retiro que se debe aplicar. " +
                            "Configuración: PENRETVINANT_CAURET");

                    var pension = pensionadoBD.SeleccionarPension(numVinculacionActual);
                    // Convert.ToDecimal throws on a non-numeric entry, and the catch below wraps
                    // that exception like any other.
                    var codigosTipoPrestacion = Motor.LeerConfiguracion2EF("PENTIPO_VALCAMRET", "0").Split(',').Select(x => Convert.ToDecimal(x)).ToList();
                    if (codigosTipoPrestacion.Contains(pension.CODTIPOPRESTACION) && 
                        (vinculacionAnterior.RETIROFECHA != null ||  vinculacionAnterior.RETIROFECHALIQ != null))
                        return;

                    Pensionado_MPP pensionado = pensionadoBD.SeleccionarPensionado(numVinculacionActual);

                    DateTime fechaFinFrecuencia;
                    DateTime fechaFinFrecuenciaAnterior;
                    // For a future period, both end dates are the current frequency end. For the
                    // current period, the value named fechaFinFrecuencia is the frequency start,
                    // and the previous link ends the day before. Example: a frequency starting on
                    // 1 March ends the previous link on 28 or 29 February.
                    if (usarFrecuenciaFutura)
                    {
                        fechaFinFrecuencia = utilHGBD.FrecuenciaFechaFin(vinculacionDetActual.CODFRECUENCIA);
                        fechaFinFrecuenciaAnterior = fechaFinFrecuencia;
                    }
                    else
                    {
                        fechaFinFrecuencia = utilHGBD.FrecuenciaFechaIni(vinculacionDetActual.CODFRECUENCIA);
                        fechaFinFrecuenciaAnterior = fechaFinFrecuencia.AddDays(-1);
                    }

                    // The closing reuses the current pensioner's administrative act. The values S
                    // and N are fixed and passed to the data layer as the encargo-retirement flag
                    // and the record state.
                    var codActoAdministrativo = pensionado.CODACTOADMINISTRATIVO;
                    var fechaActoAdministrativo = pensionado.FECHAACTOADMINISTRATIVO;
                    var numActoAdministrativo = pensionado.NUMACTOADMINISTRATIVO;
                    var codCausraRetiro = Convert.ToDecimal(codCausaRetiro);
                    var retiroEncargo = "S";
                    var estadoRegistro = "N";

                    _pensionadoConsultaBD.CerrarVinculacion(vinculacionAnterior.NUMVINCULACION, fechaFinFrecuenciaAnterior,
                        fechaFinFrecuencia, codActoAdministrativo, fechaActoAdministrativo, numActoAdministrativo,
                        codCausraRetiro, retiroEncargo, estadoRegistro);
                }
            }
            catch (Exception e)
            {
                // The message text is built from the caught exception, so nested messages are kept
                // under the prefix.
                var mensaje = UtilHGPrc.ObtenerCadenaMensajeException(e);
                throw new ApplicationException("Error cerrando vinculación anterior: " + mensaje);
            }

        }

        /// <summary>
        /// Returns the user responsible for the pension and assigns one when none is set. The order
        /// is: keep the existing user; else use usuarioAsignado when it is given; else inherit the
        /// principal pension's user; else take a user from the role object built from the
        /// prestation type. Any failure is saved as the pensioner's last error, and null is
        /// returned instead of throwing.
        /// </summary>
        public string ActualizarUsuarioAsignado(decimal numVinculacion, string usuarioAsignado = null)
        {
            try
            {
                var pensionado = _pensionadoConsultaBD.SeleccionarPensionado(numVinculacion);
                var pension = _pensionadoConsultaBD.SeleccionarPension(pensionado?.CODPENSION ?? 0);
                if (pensionado == null || pension == null)
                    throw new ApplicationException(string.Format("No fue posible cargar la información del pensionado con vinculación {0}", numVinculacion));

                // An existing assignment wins even over a usuarioAsignado argument.
                if (!string.IsNullOrWhiteSpace(pension.USUARIOASIGNADO))
                    return pension.USUARIOASIGNADO;

                if (!string.IsNullOrWhiteSpace(usuarioAsignado))
                {
                    _pensionadoConsultaBD.ActualizarUsuarioAsignado(pension.CODPENSION, usuarioAsignado);
                    return usuarioAsignado;
                }

                string usuarioAnt = null;
                // Linked pensions inherit the principal's user before the role search, so both
                // pensions end up with the same person.
                if (pension.ENLACEPRINCIPAL.HasValue)
                {
                    var pensPrincipal = _pensionadoConsultaBD.SeleccionarPensionXIdentificador(pension.ENLACEPRINCIPAL.Value);
                    usuarioAnt = pensPrincipal?.USUARIOASIGNADO;
                    if (!string.IsNullOrWhiteSpace(usuarioAnt))
                    {
                        _pensionadoConsultaBD.ActualizarUsuarioAsignado(pension.CODPENSION, usuarioAnt);
                        return usuarioAnt;
                    }
                }
                // Example: prestation type 3 searches role object GestionNomPensionado-3 for users
                // in state U.
                var objetoRol = $"GestionNomPensionado-{pension.CODTIPOPRESTACION}";
                var estadoUsrObj = "U";
                usuarioAnt = _pensionadoConsultaBD.BuscarUsuarioAsignar(objetoRol, estadoUsrObj);
                if (string.IsNullOrWhiteSpace(usuarioAnt))
                    throw new ApplicationException("Error asignando usuario a la gestión de nómina de un pensionado. " +
                        "No existen usuarios asignados al rol objeto " + objetoRol + ".");

                _pensionadoConsultaBD.ActualizarUsuarioAsignado(pension.CODPENSION, usuarioAnt);
                return usuarioAnt;

            }
            catch (Exception e)
            {
                string mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(e);
                using (PensionadoPrc pensionadoPrc = new PensionadoPrc(Motor))
                {
                    pensionadoPrc.ActualizarUltimoErrorPensionado(numVinculacion, mensajeError);
                }
                return null;
            }
        }

        /// <summary>
        /// Reverses payroll. It runs ReversarNomina through the router, remotely or in process, and
        /// then sets the link state to 6 on the general external engine. The router's response is
        /// not read.
        /// </summary>
        public void InsertarReversoNmina(decimal codPrestacion, decimal codPension, decimal numVinculacion,
            string observacion, string modulo)
        {
            var accionApi = PensionadoConsultaAccionApiXVinculacion(numVinculacion,
                new PensionadoConsultaApiRequest_M
                {
                    AccionApiTipo = AccionApiTipo.ReversarNomina,
                    CodPrestacion = codPrestacion,
                    CodPension = codPension,
                    NumVinculacion = numVinculacion,
                    Observacion = observacion,
                    Modulo = modulo
                });
            // The state update always runs locally, after the routed action has finished.
            var motorGeneral = PensionadoPrc.ObtenerMotorGeneralExterno(Motor);
            _pensionadoConsultaBD.ActualizarEstadoVinculacion(numVinculacion, 6, codPrestacion, motorGeneral);
        }

        /// <summary>
        /// Writes the payroll traceability entry and then updates the pension's assigned user, both
        /// through PensionadoPrc on the given general engine.
        /// </summary>
        private void ReversarNomina(Motor motorGeneral, decimal codPrestacion, decimal codPension, decimal numVinculacion,
            string observacion, string modulo)
        {
            using (PensionadoPrc pensionadoPrc = new PensionadoPrc(Motor))
            {
                pensionadoPrc.InsertarTrazabilidadNomina(codPrestacion, codPension, numVinculacion, observacion, modulo, motorGeneral);
                pensionadoPrc.ActualizarUsuarioAsignadoPension(codPrestacion, motorGeneral);
            }
        }

        /// <summary>
        /// Reads seizures from the fund database through a separate engine obtained from
        /// PensionadoPrc. The data access is disposed before the model is returned.
        /// </summary>
        public PensionadoConsultaEmbargos_M CargarConsultaEmbargos(decimal numVinculacion)
        {
            var modelo = new PensionadoConsultaEmbargos_M { NumVinculacion = numVinculacion };

            var motorFondo = PensionadoPrc.ObtenerMotorGALBEDEXExterno(Motor);
            using (EmbargoBD embargoBD = new EmbargoBD(motorFondo))
            {
                modelo.EmbargosLista = embargoBD.CargarParaConsultaPensionados(numVinculacion);
            }
            return modelo;
        }

        /// <summary>
        /// Distributes a pensioner's seizures to one confirming user. Throws when there are no
        /// seizures or none in state 1. The chosen user is the role member with the fewest entries
        /// in the distribution count, and members absent from the count score zero. Every seizure
        /// loaded for the link is then updated with that user.
        /// </summary>
        public void ReportarEmbargo(decimal numVinculacion)
        {
            var motorFondo = PensionadoPrc.ObtenerMotorGALBEDEXExterno(Motor);
            using (EmbargoBD embargoBD = new EmbargoBD(motorFondo))
            {
                var listaConsultar = embargoBD.CargarParaConsultaPensionados(numVinculacion);
                if (listaConsultar == null || !listaConsultar.Any())
                    throw new ApplicationException("No tiene embargos asociados.");

                if (!listaConsultar.Any(x => x.CodEstado == 1))
                    throw new ApplicationException("No tiene embargos pendientes por asignar.");

                var usuarios = BuscarUsuarioConfirmar();
                var repartoEmbargo = embargoBD.ConsultarEmbargoReparto(usuarios, 2);
                // This is a left join of the users against the counts. Example: users A, B and C
                // with counts A 3, B 1 and C absent give C a score of 0, so C is chosen. Ties go
                // to the earliest user in list order because OrderBy is stable.
                var usuarioConMenorReparto = (from us in usuarios
                                              join e in repartoEmbargo on us equals e.USUARIO into grp
                                              from emb in grp.DefaultIfEmpty()
                                              select new { us, emb }).Select(a => new
                                              {
                                                  us = a.us,
                                                  Cantidad = a.emb?.CANTIDAD ?? 0
                                              }).OrderBy(x => x.Cantidad).FirstOrDefault().us;

                foreach (var embargo in listaConsultar ?? new List<PensionadoConsultaEmbargosItem_M>())
                {
                    embargoBD.ActualizarEmbargoUsuarioConfirmar(embargo.CodEmbargo, usuarioConMenorReparto);
                }
            }
        }

        /// <summary>
        /// Users of role object UsuarioConfirmarEmbargo in state U. Throws when there are none, so
        /// ReportarEmbargo always works from a non-empty list.
        /// </summary>
        private List<string> BuscarUsuarioConfirmar()
        {
            var objetoRol = "UsuarioConfirmarEmbargo";
            var estadoUsrObj = "U";
            var usuarioLista = _pensionadoConsultaBD.UsuarioConfirmarLista(objetoRol, estadoUsrObj);
            if (usuarioLista == null || !usuarioLista.Any())
                throw new ApplicationException("Error asignando usuario para la confirmación de embargos. " +
                    "No existen usuarios asignados al objeto " + objetoRol + ".");

            return usuarioLista;
        }

        /// <summary>
        /// Coordinator counterpart that returns the data layer's list as it is, with no emptiness
        /// check.
        /// </summary>
        public List<string> BuscarCoordinadorUsuarioConfirmar()
        {
            var objetoRol = "CoordinadorUsuarioConfirmarEmbargo";
            var estadoUsrObj = "U";
            var usuarioLista = _pensionadoConsultaBD.UsuarioConfirmarLista(objetoRol, estadoUsrObj);
            return usuarioLista;
        }

        /// <summary>
        /// Sent through the router, so the configured cost centre is served by the remote entity.
        /// </summary>
        public List<ObservacionReversarNomina> CargarObservacionPrestacionReverso(decimal codPrestacion, decimal numVinculacion)
        {
            var accionApi = PensionadoConsultaAccionApiXVinculacion(numVinculacion, new PensionadoConsultaApiRequest_M
            {
                AccionApiTipo = AccionApiTipo.CargarObservacionReversarLista,
                CodPrestacion = codPrestacion
            });
            return accionApi.ObservacionReversarLista;
        }
        /// <summary>
        /// Reached only through PensionadoConsultaAccion; the lookup runs in PensionadoPrc on the
        /// given general engine.
        /// </summary>
        private List<ObservacionReversarNomina> CargarObservacionReversarLista(Motor motorGeneral, decimal codPrestacion)
        {
            using (var pensionadoPrc = new PensionadoPrc(Motor))
            {
                return pensionadoPrc.ConsultarListaObservacionesNomina(codPrestacion, motorGeneral);
            }
        }

        public List<PensionadoRepresentante_MPP> CargarListaRepresentanteLegal(decimal numVinculacion)
        {
            return _pensionadoConsultaBD.CargarListaRepresentanteLegal(numVinculacion);
        }

        /// <summary>
        /// Sets the given state on the general external engine. It is the same update
        /// InsertarReversoNmina makes with 6.
        /// </summary>
        public void ActualizarEstadoVinculacionPen(decimal numVinculacion, decimal estado, decimal codPrestacion)
        {
            var motorEntidad = PensionadoPrc.ObtenerMotorGeneralExterno(Motor);
            _pensionadoConsultaBD.ActualizarEstadoVinculacion(numVinculacion, estado, codPrestacion, motorEntidad);
        }

        /// <summary>
        /// Sent through the router by link, so the link's cost centre decides local or remote
        /// execution.
        /// </summary>
        public ReversarNominaDoc_MPP ObtenerDocReversoNomina(decimal codReversoNomina, decimal numVinculacion)
        {
            var accionApi = PensionadoConsultaAccionApiXVinculacion(numVinculacion, new PensionadoConsultaApiRequest_M
            {
                AccionApiTipo = AccionApiTipo.CargarDocReversarNomina,
                CodReversoNomina = codReversoNomina
            });
            return accionApi.ReversarNominaDoc;
        }

        /// <summary>
        /// Reached only through PensionadoConsultaAccion; a PensionadoPrc is opened and disposed
        /// for the read.
        /// </summary>
        private ReversarNominaDoc_MPP CargarDocReversarNomina(Motor motorGeneral, decimal codReversoNomina)
        {
            using (PensionadoPrc pensionadoPrc = new PensionadoPrc(Motor))
            {
                return pensionadoPrc.ObtenerDocReversoNomina(codReversoNomina, motorGeneral);
            }
        }

        /// <summary>
        /// Chooses where an action runs. If the link's cost centre equals PENCON_CENCOSBOG, the
        /// first entity marked USARAPI = S is selected and the action goes over HTTP. Otherwise the
        /// entity stays null and the action runs in process. Throws when the centre matches but no
        /// entity is marked.
        /// </summary>
        public PensionadoConsultaApiResponse_M PensionadoConsultaAccionApiXVinculacion(decimal numVinculacion, PensionadoConsultaApiRequest_M request)
        {
            var codCentroCosto = _pensionadoConsultaBD.ObtenerCodCentroCostoXVinculacion(numVinculacion);
            var codCCSAPI = Motor.LeerConfiguracion2EF("PENCON_CENCOSBOG", "2111");
            bool usarCCSAPI = codCentroCosto == codCCSAPI;
            Entidad_MH entidadAPI = null;
            if (usarCCSAPI)
                using (var prestacionEconomicaBD = new PE.BD.PrestacionEconomicaBD(Motor))
                {
                    entidadAPI = prestacionEconomicaBD.SeleccionarEntidadLista().FirstOrDefault(x => x.USARAPI == "S");
                    if (entidadAPI == null)
                        throw new ApplicationException("No se encontró la entidad configurada para usar API");
                }

            PensionadoConsultaApiResponse_M respuesta = PensionadoConsultaAccionApiXEntidad(entidadAPI, request);
            return respuesta;
        }

        /// <summary>
        /// With an entity, it posts the request to the PENCON_APIURI endpoint through
        /// CertificacionPrc, using the entity's stored connection, and returns the remote response.
        /// Without one, it runs PensionadoConsultaAccion in process on the general external engine.
        /// The PrestacionEconomicaBD opened here is used only for the connection lookup, but it
        /// wraps both paths.
        /// </summary>
        public PensionadoConsultaApiResponse_M PensionadoConsultaAccionApiXEntidad(Entidad_MH entidadAPI, PensionadoConsultaApiRequest_M request)
        {
            using (var prestacionEconomicaBD = new PE.BD.PrestacionEconomicaBD(Motor))
            {
                if (entidadAPI != null)
                {
                    using (CertificacionPrc certificacionPrc = new CertificacionPrc(Motor))
                    {

                        var conexion = prestacionEconomicaBD.SeleccionarConexion(entidadAPI.CODCONEXION);
                        // An entity whose connection code matches no stored connection stops the
                        // call before any HTTP request is made.
                        if (conexion == null)
                            throw new ApplicationException(string.Format("No se encontró la conexión configurada para la entidad {0}", entidadAPI.CODENTIDAD));

                        var uri = Motor.LeerConfiguracion2EF("PENCON_APIURI", "api/Pension/V1/PensionadoConsultaAccion");
                        // A configured blank value fails here instead of sending a request to an
                        // empty address.
                        if (string.IsNullOrWhiteSpace(uri))
                            throw new ApplicationException("No se encontró configurada la url del endpoint");

                        var r = certificacionPrc.ClienteHttpPrestaciones<PensionadoConsultaApiResponse_M, PensionadoConsultaApiRequest_M>(uri, request, conexion);
                        return r;
                    }
                }
                var motorGeneral = PensionadoPrc.ObtenerMotorGeneralExterno(Motor);
                var res = PensionadoConsultaAccion(motorGeneral, request);
                return res;
            }
        }

        /// <summary>
        /// Metodo que se utilizará desde el API con el nombre genérico -->
        /// PensionadoConsultaAccion. Aquí se deben poner los enumerables en el switch,
        /// con el método privado correspondiente.
        /// </summary>
        public PensionadoConsultaApiResponse_M PensionadoConsultaAccion(Motor motorGeneral, PensionadoConsultaApiRequest_M request)
        {
            // Each case fills only its own response field, and ReversarNomina fills none. An
            // action type with no case returns an empty response without error.
            PensionadoConsultaApiResponse_M res = new PensionadoConsultaApiResponse_M();
            switch (request.AccionApiTipo)
            {
                case AccionApiTipo.CargarPrestacionPension:
                    res.PensionPrestacion = CargarPrestacionPension(motorGeneral, request.CodPrestacion);
                    break;
                case AccionApiTipo.CargarPensionActoLista:
                    res.PensionActoLista = CargarPensionActoLista(motorGeneral, request.CodPrestacion);
                    break;
                case AccionApiTipo.ObtenerModeloFallo:
                    res.PensionadoConsultaFallo = ObtenerModeloFallo(motorGeneral, request.CodPrestacion);
                    break;
                case AccionApiTipo.CargarPensionDocumentoListas:
                    res.TuplaDocumentoListas = CargarPensionDocumentoListas(motorGeneral, request.CodPrestacion);
                    break;
                case AccionApiTipo.ReversarNomina:
                    ReversarNomina(motorGeneral, request.CodPrestacion, request.CodPension, request.NumVinculacion,
                        request.Observacion, request.Modulo);
                    break;
                case AccionApiTipo.CargarObservacionReversarLista:
                    res.ObservacionReversarLista = CargarObservacionReversarLista(motorGeneral, request.CodPrestacion);
                    break;
                case AccionApiTipo.CargarDocReversarNomina:
                    res.ReversarNominaDoc = CargarDocReversarNomina(motorGeneral, request.CodReversoNomina);
                    break;
            }
            return res;
        }
    }
}
