/*
 * Loads the acts of an auxilio prestación and decides which of them offer the approve and recurso
 * actions. It streams act and recurso documents from the NAS folder Auxilios\{codPrestacion}\Acto,
 * and files new recursos there. Approving an act moves the prestación to its next step. Both BD
 * objects are built from the same Motor in the constructor and are shared by every method.
 * Prestación state changes go through AuxiliosPrc.TransaccionSiguientePaso, each preceded by a
 * ValidarAccionXPrestacion check with an action code.
 */
using FendaNo.BD;
using FendaNo.BD.PE.TO;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso.PP.TO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FendaNo.Proceso.PE.TO
{
    public class AuxilioActoPrc : BasePrc
    {
        private readonly AuxilioActoBD_TO _auxilioActoBD;
        private readonly AuxilioRespuestaBD_TO _auxilioRespuestaBD;
        public AuxilioActoPrc(Motor motor) : base(motor)
        {
            _auxilioActoBD = new AuxilioActoBD_TO(motor);
            _auxilioRespuestaBD = new AuxilioRespuestaBD_TO(motor);

        }

        /// <summary>
        /// First asks for the details tied directly to the process. If there are none, it pairs
        /// processes and acts by position: both lists are sorted ascending by code, and the act at
        /// the same index as codProcesoPrestacion is used. For example, processes 10, 20, 30 with
        /// codProcesoPrestacion 20 give index 1, and acts 5, 7 then give act 7.
        /// </summary>
        public List<AuxilioActoDetItem_M_TO> SeleccionarAuxilioActoDetListaXProceso(decimal codPrestacion, decimal codProcesoPrestacion, decimal codEstadoPrestacion, string cadenaConexion)
        {
            List<AuxilioActoDetItem_M_TO> bandejas = _auxilioActoBD.SeleccionarAuxilioActoDetListaXProceso(codPrestacion, codProcesoPrestacion, cadenaConexion);

            // A null or empty result falls through to the positional lookup rather than being
            // returned.
            if (bandejas != null && bandejas.Any())
                return bandejas;

            List<ProcesoPrestacionAuxilio_MPE> listaProcesos = _auxilioActoBD.SeleccionarProcesoAuxilioLista(codPrestacion, codEstadoPrestacion);
            List<AuxilioActoItem_M_TO> listaActos = _auxilioActoBD.SeleccionarAuxilioActoLista(codPrestacion, "", cadenaConexion);

            if (listaProcesos != null && listaProcesos.Any() && listaActos != null && listaActos.Any())
            {
                // FindIndex returns -1 when codProcesoPrestacion is not among the listed
                // processes.
                int indice = listaProcesos.OrderBy(x => x.CODPROCESOPRESTACION).ToList().FindIndex(x => x.CODPROCESOPRESTACION == codProcesoPrestacion);
                List<AuxilioActoItem_M_TO> actos = listaActos.OrderBy(x => x.CodAuxilioActo).ToList();

                // Guards both a missing process and a process whose position has no matching act,
                // for example index 2 with only two acts.
                if (indice != -1 && indice < actos.Count)
                {
                    decimal codActo = actos[indice].CodAuxilioActo;
                    return _auxilioActoBD.SeleccionarAuxilioActoDetLista(codActo, "");
                }
            }

            // Every path that finds nothing yields an empty list, never null.
            return new List<AuxilioActoDetItem_M_TO>();
        }

        /// <summary>
        /// Throws when the prestación does not exist. It gets the connection string from the last
        /// entity of the prestación's employee, then fills the header and the per-act action flags.
        /// Acts can be restricted with soloPasofinal.
        /// </summary>
        public AuxilioActo_M_TO CargarAuxilioActoEL(decimal codPrestacion, string soloPasofinal = "")
        {
            var modelo = new AuxilioActo_M_TO
            {
                CodPrestacion = codPrestacion
            };

            var datosGenerales = _auxilioRespuestaBD.SeleccionarAuxilioDatosGenerales(codPrestacion);
            if (datosGenerales == null)
                throw new ApplicationException($"No existe una prestación con código {codPrestacion}");

            var prc = new AuxiliosPrc(Motor);
            var codEmpleado = datosGenerales.PrestacionInfo.CODEMPLEADO;
            var listaCodEmpleados = new List<decimal> { codEmpleado };
            var codEntidad = prc.ObtenerUltimaEntidad(listaCodEmpleados);
            var cadenaConexion = prc.ObtenerCadenaConexion(Motor, codEntidad);

            modelo.CodSubTipoPrestacion = datosGenerales.TipoPrestacionAuxilio.CODTIPOPRESTACION;
            modelo.SubTipoPrestacion = datosGenerales.TipoPrestacionAuxilio.TIPOPRESTACION;
            // Empty name parts leave doubled spaces, which are collapsed and trimmed. For example,
            // an empty NOMBRE2 gives "ANA  PEREZ GIL", which becomes "ANA PEREZ GIL".
            modelo.Empleado = $"{datosGenerales.PrestacionInfo.NOMBRE1} {datosGenerales.PrestacionInfo.NOMBRE2} {datosGenerales.PrestacionInfo.APELLIDO1} {datosGenerales.PrestacionInfo.APELLIDO2}".Replace("  ", " ").Trim();

            // "S" only when the prestación's state equals the configured PREAUX_ESAPAA value
            // (default "0"). decimal.Parse throws if that setting is not numeric.
            var estadoPrestacion = decimal.Parse(Motor.LeerConfiguracion2("PREAUX_ESAPAA", "0")) == datosGenerales.Auxilio.CODESTADOPRESTACION ? "S" : "N";

            modelo.AuxilioActoLista = _auxilioActoBD.SeleccionarAuxilioActoLista(codPrestacion, soloPasofinal, cadenaConexion);

            // Becomes "S" once any act in the list has a recurso. After the first hit
            // ExisteRecurso is no longer called, although the loop still runs to the end.
            var existeAlguna = "N";
            foreach (var acto in modelo.AuxilioActoLista)
            {
                if (existeAlguna != "S")
                    existeAlguna = _auxilioActoBD.ExisteRecurso(acto.CodAuxilioActo) ? "S" : "N";
            }

            foreach (var acto in modelo.AuxilioActoLista)
            {
                // Flags are reset before the state check, so when estadoPrestacion is "N" no act
                // shows either action.
                acto.MostrarAprobarActo = "N";
                acto.MostrarRecurso = "N";

                if (estadoPrestacion == "N")
                    continue;

                var existeRecurso = _auxilioActoBD.ExisteRecurso(acto.CodAuxilioActo) ? "S" : "N";
                // The approve action needs an act in state "A" that is the final step and has no
                // recurso of its own.
                if (acto.EstadoAADet == "A" && acto.EsPasoFinal == "S" && existeRecurso == "N")
                    acto.MostrarAprobarActo = "S";

                // The recurso action is offered only while no act in the whole list has a recurso,
                // so once one is filed the action disappears from every act.
                if (acto.EstadoAADet == "A" && acto.EsPasoFinal == "S" && existeAlguna != "S")
                    acto.MostrarRecurso = "S";
            }

            return modelo;
        }

        /// <summary>
        /// Returns the stored file under the generated NOMBREARCHIVO, while nombre receives the
        /// original upload name for the caller to present. Throws if the act does not exist.
        /// </summary>
        public Stream DescargarDocumento(decimal codAuxilioActo, out string nombre)
        {
            var aaModelo = _auxilioActoBD.SeleccionarAuxilioActo(codAuxilioActo);
            if (aaModelo == null)
                throw new ApplicationException($"No se encontró el acto con identificador {codAuxilioActo}");

            var prc = new PensionDocumentoNasPrc(Motor.Settings);
            // "#0" drops decimals, so codPrestacion 1234 gives Auxilios\1234\Acto.
            var ruta = Path.Combine("Auxilios", aaModelo.CODPRESTACION.ToString("#0"), "Acto");
            nombre = aaModelo.NOMBREARCHIVOORIGINAL;

            return prc.DescargarDocumento(ruta, aaModelo.NOMBREARCHIVO);
        }

        /// <summary>
        /// Unlike CargarAuxilioActoEL, this does not resolve an entity connection string; the
        /// recurso list is read by act code alone.
        /// </summary>
        public AuxilioRecurso_M_TO CargarRecurso(decimal codPrestacion, decimal codAuxilioActo)
        {
            var modelo = new AuxilioRecurso_M_TO
            {
                CodPrestacion = codPrestacion,
                CodAuxilioActo = codAuxilioActo
            };

            var datosGenerales = _auxilioRespuestaBD.SeleccionarAuxilioDatosGenerales(codPrestacion);
            if (datosGenerales == null)
                throw new ApplicationException($"No existe una prestación con código {codPrestacion}");

            modelo.CodSubTipoPrestacion = datosGenerales.TipoPrestacionAuxilio.CODTIPOPRESTACION;
            modelo.SubTipoPrestacion = datosGenerales.TipoPrestacionAuxilio.TIPOPRESTACION;
            modelo.Empleado = $"{datosGenerales.PrestacionInfo.NOMBRE1} {datosGenerales.PrestacionInfo.NOMBRE2} {datosGenerales.PrestacionInfo.APELLIDO1} {datosGenerales.PrestacionInfo.APELLIDO2}".Replace("  ", " ").Trim();
            modelo.AuxilioRecursoLista = _auxilioActoBD.SeleccionarAuxilioRecursoLista(codAuxilioActo);

            return modelo;
        }

        /// <summary>
        /// The order is: validate the action (VALACCINTREC), save a liquidation history entry,
        /// upload the file, insert the recurso row, then move the prestación to Devuelto /
        /// Sustanciacion / RecursoReposicion. A failure at any step stops the later ones.
        /// </summary>
        public void InsertarRecurso(AuxilioRecurso_M_TO modelo, string nombreArchivoActual, Stream archivo)
        {
            var auxiliosPrc = new AuxiliosPrc(Motor);
            auxiliosPrc.ValidarAccionXPrestacion(Motor, modelo.CodPrestacion, "VALACCINTREC");

            var prc1 = new LiquidacionPrestacionProcesoPrc(Motor);
            prc1.GuardarLiquidacionHistoria(modelo.CodPrestacion, EnumPreLiquidacionMotivo_TO.PresentacionRecurso);

            var nombreArchivoNuevo = ObtenerNuevoNombreArchivoRecurso(nombreArchivoActual, modelo.CodAuxilioActo);

            var prc = new PensionDocumentoNasPrc(Motor.Settings);
            var ruta = Path.Combine("Auxilios", modelo.CodPrestacion.ToString("#0"), "Acto");
            prc.CargarDocumento(ruta, archivo, nombreArchivoNuevo);

            var aaModelo = new AuxilioRecurso_MPE
            {
                CODAUXILIOACTO = modelo.CodAuxilioActo,
                OBSERVACIONES = modelo.Observaciones,
                NOMBREARCHIVO = nombreArchivoNuevo,
                NOMBREARCHIVOORIGINAL = nombreArchivoActual,
                RUTA = ruta
            };
            _auxilioActoBD.InsertarAuxilioRecurso(aaModelo);

            var auxiliosPrc2 = new AuxiliosPrc(Motor);
            auxiliosPrc2.TransaccionSiguientePaso(modelo.CodPrestacion, (decimal)EstadoPasoAuxilioEnum_TO.Devuelto.Id, (decimal)ProcesoPasoAuxilioEnum_TO.Sustanciacion.Id, (decimal)EstadoPrestacionAuxilioEnum_TO.RecursoReposicion.Id);
        }
        /// <summary>
        /// The extension is whatever follows the last dot. For example, "escrito.final.pdf" for act
        /// 45 gives "REC-PENACT45.pdf", and "carta" with no dot gives "REC-PENACT45.carta". The
        /// same act always yields the same name.
        /// </summary>
        private string ObtenerNuevoNombreArchivoRecurso(string nombreActual, decimal codAuxilioActo)
        {
            string[] dividir = nombreActual.Split('.');
            string extension = dividir[dividir.Length - 1];

            return $"REC-PENACT{codAuxilioActo:#0}.{extension}";
        }

        /// <summary>
        /// The folder is built from the caller's codPrestacion rather than from the recurso record,
        /// so the caller must pass the prestación the recurso belongs to.
        /// </summary>
        public Stream DescargarDocumentoRecurso(decimal codPrestacion, decimal codAuxilioRecurso, out string nombre)
        {
            var aaModelo = _auxilioActoBD.SeleccionarAuxilioRecurso(codAuxilioRecurso);
            if (aaModelo == null)
                throw new ApplicationException($"No se encontró el recurso con identificador {codAuxilioRecurso}");

            var prc = new PensionDocumentoNasPrc(Motor.Settings);
            var ruta = Path.Combine("Auxilios", codPrestacion.ToString("#0"), "Acto");
            nombre = aaModelo.NOMBREARCHIVOORIGINAL;

            return prc.DescargarDocumento(ruta, aaModelo.NOMBREARCHIVO);
        }

        /// <summary>
        /// Validates the action (VALACCAPRACT), then loads the general data, the response, its
        /// result and the type, throwing on any missing piece. The act's notification is updated
        /// before the finalization branch is chosen.
        /// </summary>
        public void AprobarActo(decimal codPrestacion, decimal codAuxilioActo)
        {
            var auxiliosPrc = new AuxiliosPrc(Motor);
            auxiliosPrc.ValidarAccionXPrestacion(Motor, codPrestacion, "VALACCAPRACT");

            var auxiliosRespuestaPrc = new AuxilioRespuestaPrc(Motor);

            var datosGenerales = _auxilioRespuestaBD.SeleccionarAuxilioDatosGenerales(codPrestacion);
            if (datosGenerales == null)
                throw new ApplicationException($"No existe una prestación con código {codPrestacion}");

            var auxilioRespuestaMPE = auxiliosRespuestaPrc.SeleccionarAuxilioRespuesta(codPrestacion);
            if (auxilioRespuestaMPE == null)
                throw new ApplicationException($"Error obteniendo la respuesta de la prestación");

            var auxilioResultadoMPE = auxiliosRespuestaPrc.SeleccionarAuxilioResultado(datosGenerales.TipoPrestacionAuxilio.CODTIPOPRESTACION, auxilioRespuestaMPE.CODPRESTACIONRESULTADO);
            if (auxilioResultadoMPE == null)
                throw new ApplicationException($"Error obteniendo el resultado de la prestación");

            var tipoPrestacionMPE = auxiliosPrc.SeleccionarTipoPrestacion(datosGenerales.TipoPrestacionAuxilio.CODTIPOPRESTACION);
            if (tipoPrestacionMPE == null)
                throw new ApplicationException($"Error obteniendo el tipo de la prestación");

            // A codAuxilioActo of zero or less skips the notification update but still approves
            // the prestación.
            if (codAuxilioActo > 0)
                ActualizarNotificacionActoAprobado(codPrestacion, codAuxilioActo);

            // A result that finalizes the process takes precedence over TIPOFINALIZACION.
            // Otherwise "PEN" and "PAG" pick the next step, and any other value throws.
            if (auxilioResultadoMPE.FINALIZAPROCESO == "S")
            {
                auxiliosPrc.TransaccionSiguientePaso(codPrestacion, (decimal)EstadoPasoAuxilioEnum.Resuelto.Id, (decimal)ProcesoPasoAuxilioEnum_TO.Finalizado.Id, (decimal)EstadoPrestacionAuxilioEnum_TO.Finalizada.Id);
            }
            else if (datosGenerales.TipoPrestacionAuxilio.TIPOFINALIZACION == "PEN")
            {
                // Validar parámetro general
                bool habilitar = Motor.LeerConfiguracion2("PREPEN_HABPASPEN", "S") == "S";
                // When PREPEN_HABPASPEN is set to anything but "S" (default "S"), the configured
                // PASPENHAB message is raised and the prestación does not move.
                if (!habilitar)
                {
                    var mensaje = Motor.LeerMensaje("PASPENHAB");
                    throw new ApplicationException(mensaje);
                }

                auxiliosPrc.TransaccionSiguientePaso(codPrestacion, (decimal)EstadoPasoAuxilioEnum.Resuelto.Id, (decimal)ProcesoPasoAuxilioEnum_TO.Finalizado.Id, (decimal)EstadoPrestacionAuxilioEnum_TO.PasoAPensionados.Id);
            }
            else if (datosGenerales.TipoPrestacionAuxilio.TIPOFINALIZACION == "PAG")
            {
                auxiliosPrc.TransaccionSiguientePaso(codPrestacion, (decimal)EstadoPasoAuxilioEnum.Resuelto.Id, (decimal)ProcesoPasoAuxilioEnum_TO.AprobacionPagoGalbedex.Id, (decimal)EstadoPrestacionAuxilioEnum_TO.AprobacionPagoGalbedex.Id);
            }
            else
                throw new ApplicationException($"Tipo de finalización desconocido. Tipo Finalización: {datosGenerales.TipoPrestacionAuxilio.TIPOFINALIZACION}");
        }

        /// <summary>
        /// Does nothing if the act has no notification. Otherwise it sets the notification state
        /// code to 5 and stamps both the notification time and the term acceptance time with the
        /// current local time.
        /// </summary>
        public void ActualizarNotificacionActoAprobado(decimal codPrestacion, decimal codActo)
        {
            var auxiliosPrc = new AuxiliosPrc(Motor);
            var actoNotif = auxiliosPrc.ObtenerNotificacionActo(codPrestacion, codActo);
            if (actoNotif != null)
            {
                actoNotif.CODACTONOTIFESTADO = 5;
                actoNotif.FECHANOTIFICACION = DateTime.Now;
                actoNotif.FECHAHORAACEPTATERMINO = DateTime.Now;
                auxiliosPrc.ActualizarNotificacionActo(actoNotif);
            }
        }
    }
}
