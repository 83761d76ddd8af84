/*
 * Moves a bono request through its process steps and assigns it to users. Each transition reads
 * the process history and takes the record with the highest CODPROCESOPRESTACIONBONO as the
 * current one. It passes that record to MoverProcesoBono with fixed step and state codes chosen by
 * the step outcome. Administrative acts follow their own flow of ordered steps: approval passes
 * the act to the next step, while return records it and sends the request back through
 * TransaccionSiguientePaso. The data-layer objects and the certification process are created once
 * per instance from the same Motor and shared by both files of the class.
 */
using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.BD.PE;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.Particular;
using Newtonsoft.Json;
using System.IO.Compression;
using System.Threading.Tasks;

namespace FendaNo.Proceso.PE
{
    public partial class BonoPensionalPrc : BasePrc
    {
        /// <summary>
        /// Created in the constructor from the caller's Motor and used by the methods of both
        /// partial files.
        /// </summary>
        private BonoPensionalBD _bonoPensionalBD;
        private PrestacionEconomicaBD _prestacionEconomicaBD;

        private CertificacionPrc _certificacionPrc;
        public BonoPensionalPrc(Motor motor) : base(motor)
        {
            _prestacionEconomicaBD = new PrestacionEconomicaBD(motor);
            _bonoPensionalBD = new BonoPensionalBD(motor);
             _certificacionPrc = new CertificacionPrc(motor);
        } 

        /// <summary>
        /// Accepts only Aprobado (step 5, state 11) and Devuelto (step 4, state 12); any other
        /// outcome throws before anything is written. Also throws when the request has no process
        /// records.
        /// </summary>
        public async Task GestionarSolicitudYLiquidacion(decimal codPrestacion, string obs, EnumEstadoPaso estadoPaso)
        {
            var procesoPasoLista = await _bonoPensionalBD.SeleccionarProcesoPaso(codPrestacion);
            if (procesoPasoLista == null || !procesoPasoLista.Any())
                throw new ApplicationException($"No se logro cargar el proceso del bono {codPrestacion}");

            decimal codProcesoPrestacionActual = procesoPasoLista.OrderBy(x => x.CODPROCESOPRESTACIONBONO).LastOrDefault().CODPROCESOPRESTACIONBONO;
            // The outcome's enum value is stored as the closing state of the current step.
            decimal codEstadoPasoActual = (int)estadoPaso;
            decimal codProcesoPasoNuevo;
            decimal codPrestacionEstadoNuevo;

            if (estadoPaso == EnumEstadoPaso.Aprobado)
            {
                codProcesoPasoNuevo = 5;
                codPrestacionEstadoNuevo = 11;
            }
            else if (estadoPaso == EnumEstadoPaso.Devuelto)
            {
                codProcesoPasoNuevo = 4;
                codPrestacionEstadoNuevo = 12;
            }
            else
                throw new ApplicationException("Estado del paso desconocido");

            await _bonoPensionalBD.MoverProcesoBono(codPrestacion, codProcesoPrestacionActual, codEstadoPasoActual, codProcesoPasoNuevo, codPrestacionEstadoNuevo, obs);
        }

        /// <summary>
        /// Follows the same transition pattern with a single accepted outcome: Aprobado moves the
        /// request to step 8, state 19, with no observation.
        /// </summary>
        public async Task NotificarPago(decimal codPrestacion, EnumEstadoPaso estadoPaso)
        {
            var procesoPasoLista = await _bonoPensionalBD.SeleccionarProcesoPaso(codPrestacion);
            if (procesoPasoLista == null || !procesoPasoLista.Any())
                throw new ApplicationException($"No se logro cargar el proceso del bono {codPrestacion}");

            decimal codProcesoPrestacionActual = procesoPasoLista.OrderBy(x => x.CODPROCESOPRESTACIONBONO).LastOrDefault().CODPROCESOPRESTACIONBONO;
            decimal codEstadoPasoActual = (int)estadoPaso;
            decimal codProcesoPasoNuevo;
            decimal codPrestacionEstadoNuevo;

            if (estadoPaso == EnumEstadoPaso.Aprobado)
            {
                codProcesoPasoNuevo = 8;
                codPrestacionEstadoNuevo = 19;
            }
            else
                throw new ApplicationException("Estado del paso desconocido");

            await _bonoPensionalBD.MoverProcesoBono(codPrestacion, codProcesoPrestacionActual, codEstadoPasoActual, codProcesoPasoNuevo, codPrestacionEstadoNuevo, null);
        }

        public async Task<List<BonosFiltroItem>> CargarFiltroRepartoBonoAsync(BonoRepartoFiltroViewModel filtro)
        {
            var lista = await _bonoPensionalBD.CargarFiltroRepartoBonoAsync(filtro);
            return lista;
        }

        /// <summary>
        /// Requires the CoordinarBonosFM role before touching any request. Each entry has the form
        /// "codPrestacion-codEntidad", so "123-4" assigns request 123. A malformed entry makes
        /// Convert.ToDecimal throw, and assignments already made stay in place. Returns an empty
        /// string when every assignment succeeds, otherwise a message listing the solicitante codes
        /// that could not be assigned.
        /// </summary>
        public async Task<string> AsignarMasivo(List<string> prestaciones, string usuarioAsignado)
        {
            UsuarioBD usuarioBD = new UsuarioBD(Motor);
            bool esCoordinador = await usuarioBD.TieneRol(Motor.Usuario, "CoordinarBonosFM");
            if (!esCoordinador)
                throw new ApplicationException("No tiene permiso para efectuar esta acción. Rol = CoordinarBonosFM");

            List<decimal> codigosErrores = new List<decimal>();
            foreach (string item in prestaciones)
            {
                decimal codPrestacion = Convert.ToDecimal(item.Split("-")[0]);
                decimal codEntidad = Convert.ToDecimal(item.Split("-")[1]);
                decimal? codigoError = await ActualizarUsuarioAsignadoBono(codPrestacion, usuarioAsignado);
                if (codigoError.HasValue)
                    codigosErrores.Add(codigoError.Value);
            }

            return codigosErrores.Count() > 0
                ? string.Format("El usuario no tiene privilegios para gestionar las prestaciones de los solicitantes: {0}", string.Join(", ", codigosErrores.ToArray()))
                : "";
        }

        /// <summary>
        /// Returns null after assigning, or the request's CodSolicitante when the user lacks the
        /// LiquidarBono role. The request is loaded before the check in both cases, and the
        /// assignment is written with the fixed argument 3.
        /// </summary>
        public async Task<decimal?> ActualizarUsuarioAsignadoBono(decimal codPrestacion, string usuarioAsignado)
        {
            var bono = await _bonoPensionalBD.CargarSolicitudBono(codPrestacion);
            bool existeUsuario = await ValidarUsuarioRolxPrestacionEstado("LiquidarBono", usuarioAsignado);
            if (existeUsuario)
            {
                await _bonoPensionalBD.ActualizarUsuarioAsignadoBono(bono.Bono.CodPrestacion, 3, usuarioAsignado);
                return null;
            }

            return bono.Bono.CodSolicitante;
        }

        private async Task<bool> ValidarUsuarioRolxPrestacionEstado(string rol, string usuarioAsignado)
        {
            return await _bonoPensionalBD.ValidarUsuarioRolxPrestacionEstado(rol, usuarioAsignado);
        }

        /// <summary>
        /// On approval, the current act detail is marked "A" and handed to the next flow step, the
        /// one with the smallest ORDENPASO above the current one. That step is assigned to the user
        /// from assignment detail 2, and pasoSiguiente is null on the last step. Observations
        /// replace the stored ones only when non-blank. On return, the detail is marked "D", obs is
        /// always written, and the request moves to step 4, state 22.
        /// </summary>
        public async Task GestionarActoAdministrativo(decimal codPrestacion, string obs, EnumEstadoPaso estadoPaso)
        {
            var bonoActo = SeleccionarBonoActoActual(codPrestacion);

            if (estadoPaso == EnumEstadoPaso.Aprobado)
            {
                string cadenaConexion = Particular.Conexion.ObtenerCadenaConexionXNuevaPrestacion(Motor, codPrestacion);
                var bonoActoFlujoLista = _bonoPensionalBD.SeleccionarBonoActoFlujoLista(cadenaConexion);
                var pasoActual = bonoActoFlujoLista.FirstOrDefault(x => x.CODBONOACTOFLUJO == bonoActo.BonoActo.CODBONOACTOFLUJO);
                var pasoSiguiente = bonoActoFlujoLista.OrderBy(x => x.ORDENPASO)
                                        .Where(x => x.ORDENPASO > pasoActual.ORDENPASO)
                                        .FirstOrDefault();

                // Throws before any write when no assignment detail is found.
                var bonoAsignacionDet = _bonoPensionalBD.SeleccionarBonoAsignacionDet(codPrestacion, 2);
                if (bonoAsignacionDet == null)
                    throw new ApplicationException("No se encontró el usuario sustanciador asociado a la prestación");

                bonoActo.BonoActoDet.BonoActoDet.ESTADO = "A";
                if (!string.IsNullOrWhiteSpace(obs))
                    bonoActo.BonoActoDet.BonoActoDet.OBSERVACIONES = obs;

                _bonoPensionalBD.InsertarGestionBonoActo(bonoActo.BonoActoDet.BonoActoDet, pasoSiguiente, bonoAsignacionDet.USUARIO);
            }
            else if (estadoPaso == EnumEstadoPaso.Devuelto)
            {
                bonoActo.BonoActoDet.BonoActoDet.ESTADO = "D";
                bonoActo.BonoActoDet.BonoActoDet.OBSERVACIONES = obs;
                _bonoPensionalBD.InsertarGestionBonoActo(bonoActo.BonoActoDet.BonoActoDet, null, null);

                await TransaccionSiguientePaso(codPrestacion, (int)estadoPaso, 4, 22, obs);
            }
            else
                throw new ApplicationException("Estado del paso desconocido");
        }

        /// <summary>
        /// Builds the new process record from the given step, state and step outcome, and copies
        /// its state onto the request row. It then passes both, with the current record's code, to
        /// MoverProcesoBono. Throws when the request or its process history cannot be loaded.
        /// </summary>
        public async Task TransaccionSiguientePaso(decimal codPrestacion, decimal codEstadoPaso, decimal codPasoNuevo, decimal codEstadoNuevo, string obs = "")
        {
            var bono = await _bonoPensionalBD.SeleccionarPrestacionBono(codPrestacion);
            if (bono == null)
                throw new ApplicationException($"No se logro cargar la prestación {codPrestacion}");

            var procesoPrestacionLista = await _bonoPensionalBD.SeleccionarProcesoPrestacion(codPrestacion);
            if (procesoPrestacionLista == null || !procesoPrestacionLista.Any())
                throw new ApplicationException($"No se logro cargar el proceso de la prestación {codPrestacion}");

            var procesoPrestacionActual = procesoPrestacionLista.OrderBy(x => x.CODPROCESOPRESTACIONBONO).LastOrDefault();

            var procesoPrestacionNuevo = new ProcesoPrestacionBono_MPE
            {
                CODPROCESOPASOBONO = codPasoNuevo,
                CODESTADOPRESTACIONBONO = codEstadoNuevo,
                CODESTADOPASO = codEstadoPaso
            };

            bono.CODESTADOPRESTACIONBONO = procesoPrestacionNuevo.CODESTADOPRESTACIONBONO;

            await _bonoPensionalBD.MoverProcesoBono(bono, procesoPrestacionActual.CODPROCESOPRESTACIONBONO, procesoPrestacionNuevo, obs);
        }

    }
}
