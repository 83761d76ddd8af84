/*
 * Moves a fallo through its workflow steps. TransaccionSiguientePaso reads the current process row
 * and takes the next step and state from SeleccionarProcesoAccion, where step 2 transitions also
 * depend on the fallo's current state. It may replace the assigned user and skips the write when
 * the latest history row already matches. Otherwise it makes one FalloBD call that also carries
 * any liquidation data.
 */
using FendaNo.BD;
using FendaNo.BD.PE;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;

namespace FendaNo.Proceso.PE
{

    public class ProcesoFalloPrc : BasePrc
    {
        private readonly FalloBD _falloBD;
        private readonly FalloPrc _falloPrc;

        public ProcesoFalloPrc(Motor motor) : base(motor)
        {
            _falloBD = new FalloBD(motor);
            _falloPrc = new FalloPrc(motor);
        }

        /// <summary>
        /// Which row counts as current is decided inside FalloBD.
        /// </summary>
        public ProcesoFallo_MPE SeleccionarProcesoActual(decimal codFallo)
        {
            return _falloBD.SeleccionarProcesoActualPorFallo(codFallo);
        }

        public ProcesoFallo_MPE Seleccionar(decimal codProceso)
        {
            return _falloBD.SeleccionarProceso(codProceso);
        }

        /// <summary>
        /// estadoPaso reaches FalloBD as a decimal via an int cast; liquidacion is only passed
        /// through.
        /// </summary>
        public void TransaccionSiguientePaso(Fallo_MPE fallo, decimal codProcesoFallo,
            EnumEstadoPasoFallo estadoPaso, bool actualizarEstadoFallo = true,
            bool actualizarRadicadoYAsignacion = false, string usuarioAsignacion = null,
            string observacion = null, FalloLiquidacionViewModel liquidacion = null)
        {
            ProcesoFallo_MPE procesoFalloSiguiente = null;
            decimal codEstadoPaso = (decimal)(int)estadoPaso;

            ProcesoFallo_MPE procesoFalloActual = Seleccionar(codProcesoFallo);
            // CODPRESTACION identifies the fallo here and in the history lookup.
            ProcesoAccionFallo_M procesoAccion = SeleccionarProcesoAccion(fallo.CODPRESTACION, procesoFalloActual.CODPROCESOPASO, estadoPaso,fallo);

            if (procesoAccion is not null)
            {
                // State and, below, USUARIO change on the caller's object before the duplicate
                // check, so they stay changed when nothing is written. Any next step 2, including
                // transitions that stay on step 2, takes USUARIO from the LiquidadorFallo lookup,
                // waited on synchronously through .Result; a next state of 5 takes it from
                // ObtenerUsuarioValidacionDoc.
                fallo.CODESTADOFALLO = procesoAccion.CODESTADOFALLO;
                procesoFalloSiguiente = new ProcesoFallo_MPE()
                {
                    CODPRESTACION = fallo.CODPRESTACION,
                    CODPROCESOPASO = procesoAccion.CODPROCESOPASOSIGUIENTE.Value,
                    CODESTADOPASO = 1,
                    CODESTADOPASOFALLO = fallo.CODESTADOFALLO
                };

                #region Usuarios quemados
                //una vez se liquida, se debe asignar el fallo a el flujo de liquidadores fallo UDJ
                if (procesoAccion.CODPROCESOPASOSIGUIENTE == 2) fallo.USUARIO = _falloBD.ObtenerUsuarioAsignar("LiquidadorFallo", 2).Result;
                //se asigna usuario de gestionar documentos que acepta la prestacion
                if ( procesoAccion.CODESTADOFALLO == 5) fallo.USUARIO = _falloBD.ObtenerUsuarioValidacionDoc(fallo.CODPRESTACION);
                #endregion

                // la ultima entrada que compara con el modelo que se desea insertar es la maxima
                List<ProcesoFallo_MPE> procesosFallo = SeleccionarProcesosFallo(fallo.CODPRESTACION);
                // Highest CODPROCESO; an empty history leaves it null and the comparison throws
                // NullReferenceException.
                ProcesoFallo_MPE ultimoProceso = procesosFallo.OrderBy(x => x.CODPROCESO).LastOrDefault();

                // se valida que no se vaya insertar un paso con el mismo estado
                if (ultimoProceso.CODPROCESOPASO == procesoFalloSiguiente.CODPROCESOPASO && 
                    ultimoProceso.CODESTADOPASOFALLO == procesoFalloSiguiente.CODESTADOPASOFALLO)
                {
                    // Skips the only write, so no state, user, observation or liquidation is
                    // saved.
                    return;
                }
            }
           
            // Flags go as actualizarRadicadoYAsignacion then actualizarEstadoFallo, the reverse of
            // this method's parameter order.
            _falloBD.TransaccionSiguientePaso(fallo, codProcesoFallo, codEstadoPaso, 
                procesoFalloSiguiente, actualizarRadicadoYAsignacion, actualizarEstadoFallo, usuarioAsignacion,
                observacion,liquidacion);
        }

        /// <summary>
        /// All process rows of a fallo, used only for the duplicate check.
        /// </summary>
        private List<ProcesoFallo_MPE> SeleccionarProcesosFallo(decimal codFallo)
        {
            return _falloBD.SeleccionarProcesosFallo(codFallo);
        }

        /// <summary>
        /// Starts from the current step and state, so unlisted step-2 combinations keep both. Step
        /// 1 with Abierto goes to step 2, state 10. On step 2, state 10 with Abierto gives 11 and
        /// with Devuelto returns to step 1, state 5; state 11 with Abierto gives 12; state 12 with
        /// Devuelto gives 11. Step 4 with any estadoPaso goes to step 5, state 8; step 1 without
        /// Abierto and other steps throw ApplicationException.
        /// </summary>
        private ProcesoAccionFallo_M SeleccionarProcesoAccion(decimal codFallo, decimal codProcesoPaso,
            EnumEstadoPasoFallo estadoPaso, Fallo_MPE fallo)
        {
            decimal codProcesoPasoSiguiente = codProcesoPaso;
            decimal codEstadoFallo = fallo.CODESTADOFALLO;

            // el estado de la prestacion y el estado del paso puede suponer pasar a un determinado paso
            // por lo tanto se requiere dicha informacion para definir el resultado final del procesoFallo
            if (codProcesoPaso == 1 && estadoPaso == EnumEstadoPasoFallo.Abierto)
            {
                codProcesoPasoSiguiente = 2;
                codEstadoFallo = 10;
            }
            else if (codProcesoPaso == 2)
            {
                if (fallo.CODESTADOFALLO == 10)
                {
                    switch (estadoPaso)
                    {
                        case EnumEstadoPasoFallo.Abierto:
                            codEstadoFallo = 11;
                            break;
                        case EnumEstadoPasoFallo.Devuelto:
                            codProcesoPasoSiguiente = 1;
                            codEstadoFallo = 5;
                            break;
                    }
                }
                else if (fallo.CODESTADOFALLO == 11 && estadoPaso == EnumEstadoPasoFallo.Abierto)
                {
                    codEstadoFallo = 12;
                }
                else if (fallo.CODESTADOFALLO == 12 && estadoPaso == EnumEstadoPasoFallo.Devuelto)
                {
                    codEstadoFallo = 11;

                }
            }
            else if (codProcesoPaso == 4)
            {
                codProcesoPasoSiguiente = 5;
                codEstadoFallo = 8;
            }
            else
            {
                throw new ApplicationException
                   ($"El escenario de el fallo {codFallo} para el paso {(EnumEstadoPasoFallo)codProcesoPaso} ({codProcesoPaso}) y el estado de paso {estadoPaso} ({(decimal)estadoPaso}) no esta contemplado en el flujo del fallo");
            }

            return new ProcesoAccionFallo_M { CODPROCESOPASOSIGUIENTE = codProcesoPasoSiguiente, CODESTADOFALLO = codEstadoFallo };
        }

        /// <summary>
        /// Step definitions of the fallo workflow as FalloBD returns them.
        /// </summary>
        public List<ProcesoPasoFallo_MPE> SeleccionarProcesoPasos()
        {
            return _falloBD.SeleccionarProcesoPasos();
        }
    }
}
