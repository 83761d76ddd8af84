/*
 * Manages the administrative acts, appeals and approval workflow of an economic benefit
 * (prestación), and stores each act's documents in SharePoint. Most public methods open a
 * short-lived PrestacionActoBD or another process class on the shared Motor, delegate one call,
 * and dispose it. Approving or rejecting an act moves through ProcesoActo rows: the row with the
 * highest CODPROCESOACTO is treated as the current step, and each outcome also advances the
 * benefit's own process through PrestacionEconomicaPrc.TransaccionSiguientePaso. The SharePoint
 * methods share one lazily created ClientContext, which Dispose releases, and each file operation
 * first makes sure the benefit and type folders exist.
 */
using Microsoft.SharePoint.Client;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security;
using File = Microsoft.SharePoint.Client.File;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using RespuestaPrestacion_MPE = EvbeLio.PE.Modelo.RespuestaPrestacion_MPE;
using PrestacionActoConsultarViewModel = FendaNo.Modelo.PE.TO.PrestacionActoConsultarViewModel_TO;
using PrestacionActoEditarViewModel = FendaNo.Modelo.PE.TO.PrestacionActoEditarViewModel_TO;
using PrestacionPeticionViewModel = FendaNo.Modelo.PE.TO.PrestacionPeticionViewModel_TO;
using PrestacionRecursoViewModel = FendaNo.Modelo.PE.TO.PrestacionRecursoViewModel_TO;
using PrestacionRecurso_MPE = FendaNo.Modelo.PE.TO.PrestacionRecurso_MPE_TO;
using ProcesoActo_MPE = FendaNo.Modelo.PE.TO.ProcesoActo_MPE_TO;
using EnumEstadoPrestacion = EvbeLio.PE.Modelo.EnumEstadoPrestacion;
using Empleado = EvbeLio.PP.Modelo.Empleado;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Process class for acts, appeals and act workflow steps; every helper it creates receives the
    /// same Motor, so all database work runs through that engine and its session certificate.
    /// </summary>
    public class PrestacionActoPrc : BasePrc
    {
        /// <summary>
        /// Created on first use by CargarContextoSP and reused by every SharePoint method on this
        /// instance until Dispose releases it.
        /// </summary>
        private ClientContext _sharepointContext = null;

        public PrestacionActoPrc(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD) { }

        /// <summary>
        /// Disposes the SharePoint context only when called from Dispose(), but clears the field in
        /// both paths, so a later SharePoint call on the same instance would build a new context.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_sharepointContext != null) _sharepointContext.Dispose();
            }
            _sharepointContext = null;

            base.Dispose(disposing);
        }

        #region Métodos PrestacionActo

        /// <summary>
        /// Thin wrapper: a PrestacionActoBD is opened on the shared Motor for this single call and
        /// disposed as soon as the result is returned; the other one-line wrappers below follow the
        /// same pattern.
        /// </summary>
        public PrestacionActo_MPE Seleccionar(decimal codPrestacionActo)
        {
            using (PrestacionActoBD contextoBD = new PrestacionActoBD(this.Motor))
            {
                return contextoBD.Seleccionar(codPrestacionActo);
            }
        }

        public List<PrestacionActo_MPE> SeleccionarLista(decimal codPrestacionEconomica)
        {
            using (PrestacionActoBD contextoBD = new PrestacionActoBD(this.Motor))
            {
                return contextoBD.SeleccionarLista(codPrestacionEconomica);
            }
        }

        public PrestacionRecurso_MPE SeleccionarRecurso(decimal codPrestacionRecurso)
        {
            using (PrestacionActoBD contextoBD = new PrestacionActoBD(this.Motor))
            {
                return contextoBD.SeleccionarRecurso(codPrestacionRecurso);
            }
        }

        public List<EstadoActo_MPE> SeleccionarEstadoActoLista()
        {
            using (PrestacionActoBD contextoBD = new PrestacionActoBD(this.Motor))
            {
                return contextoBD.SeleccionarEstadoActoLista();
            }
        }

        /// <summary>
        /// Returns whatever decimal the BD layer's Insertar produces for the new act row.
        /// </summary>
        public decimal Insertar(PrestacionActo_MPE modelo)
        {
            using (PrestacionActoBD contextoBD = new PrestacionActoBD(this.Motor))
            {
                return contextoBD.Insertar(modelo);
            }
        }

        /// <summary>
        /// Registers an act for a benefit and moves the benefit to its next process step with a
        /// Correcto outcome.
        /// </summary>
        public void Insertar(PrestacionActoEditarViewModel prestacionActoEditar)
        {
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(this.Motor))
            {

                var prestacionEconomica = prestacionEconomicaPrc.Seleccionar(prestacionActoEditar.CodPrestacionEconomica);
                // Only benefits in the Respondida or Enviada state accept an act; any other state
                // throws before anything is written.
                if (prestacionEconomica.CODESTADOPRESTACION != (decimal)EnumEstadoPrestacion.Respondida && prestacionEconomica.CODESTADOPRESTACION != (decimal)EnumEstadoPrestacion.Enviada)
                    throw new ApplicationException("No se puede asociar un acto administrativo a una prestación que no ha sido respondida");

                PrestacionActo_MPE prestacionActo = new PrestacionActo_MPE()
                {
                    CODPRESTACIONECONOMICA = prestacionActoEditar.CodPrestacionEconomica,
                    PRESTACIONACTO = prestacionActoEditar.PrestacionActo,
                    NUMEROACTO = prestacionActoEditar.NumeroActo,
                    CODESTADOACTO = prestacionActoEditar.CodEstadoActo,
                    NOMBRE = prestacionActoEditar.Nombre,
                    NOMBREORIGINAL = prestacionActoEditar.NombreOriginal,
                    RUTA = prestacionActoEditar.Ruta
                };

                // The act row is inserted before the benefit is advanced, so if the step
                // transition below fails the act row is already written.
                this.Insertar(prestacionActo);

                // Actualiza Estado Prestacion
                using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(this.Motor))
                {
                    // The variable is replaced by a model that carries only the benefit code,
                    // which is all TransaccionSiguientePaso receives here.
                    prestacionEconomica = new PrestacionEconomica_MPE() { CODPRESTACIONECONOMICA = prestacionActoEditar.CodPrestacionEconomica };
                    // The current benefit process is the row with the highest
                    // CODPROCESOPRESTACION; with no rows LastOrDefault returns null and the member
                    // access on the next line throws.
                    var procesoPrestacion = procesoPrestacionPrc.SeleccionarProcesoPrestacion(prestacionActoEditar.CodPrestacionEconomica).
                        OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();
                    prestacionEconomicaPrc.TransaccionSiguientePaso(prestacionEconomica, procesoPrestacion.CODPROCESOPRESTACION, EnumEstadoPaso.Correcto);
                }
            }
        }

        /// <summary>
        /// Appeal (recurso) rows are written by the same BD class as acts.
        /// </summary>
        public void InsertarRecurso(PrestacionRecurso_MPE modelo)
        {
            using (PrestacionActoBD contextoBD = new PrestacionActoBD(this.Motor))
            {
                contextoBD.InsertarRecurso(modelo);
            }
        }

        /// <summary>
        /// Copies the view-model fields into the persistence model and defers to the overload
        /// above; no state or permission check is made here.
        /// </summary>
        public void InsertarRecurso(PrestacionRecursoViewModel prestacionRecurso)
        {
            PrestacionRecurso_MPE prestacionRecursoMPE = new PrestacionRecurso_MPE()
            {
                CODPRESTACIONECONOMICA = prestacionRecurso.CodPrestacionEconomica,
                OBSERVACIONES = prestacionRecurso.Observaciones,
                NOMBRE = prestacionRecurso.Nombre,
                NOMBREORIGINAL = prestacionRecurso.NombreOriginal,
                RUTA = prestacionRecurso.Ruta
            };

            this.InsertarRecurso(prestacionRecursoMPE);
        }

        /// <summary>
        /// Marks one act as Rechazado and then advances the benefit's latest process step with a
        /// Rechazado outcome; codPrestacionEconomica is trusted to be the benefit the act belongs
        /// to, since it is not checked against the act's own CODPRESTACIONECONOMICA.
        /// </summary>
        public void Rechazar(decimal codPrestacionEconomica, decimal codPrestacionActo)
        {
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(this.Motor))
            {
                #region Busca Acto

                // A second PrestacionActoPrc on the same Motor does the act read and update; it is
                // disposed at the end of the block.
                using (PrestacionActoPrc prestacionActoPrc = new PrestacionActoPrc(this.Motor))
                {

                    var prestacionActo = prestacionActoPrc.Seleccionar(codPrestacionActo);

                    // Actualiza
                    prestacionActo.CODESTADOACTO = (decimal)EnumEstadoActo.Rechazado;
                    // Writes the whole act model back, so every field read by Seleccionar is saved
                    // again alongside the new state.
                    prestacionActoPrc.Actualizar(prestacionActo);

                    #endregion

                    #region Actualiza Estado Prestacion

                    using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(this.Motor))
                    {
                        PrestacionEconomica_MPE prestacionEconomica = new PrestacionEconomica_MPE() { CODPRESTACIONECONOMICA = codPrestacionEconomica };
                        var procesoPrestacion = procesoPrestacionPrc.SeleccionarProcesoPrestacion(codPrestacionEconomica).
                            OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();
                        // Same latest-process lookup as in Insertar: the step with the highest
                        // CODPROCESOPRESTACION is closed, and a benefit with no process rows makes
                        // this line throw.
                        prestacionEconomicaPrc.TransaccionSiguientePaso(prestacionEconomica, procesoPrestacion.CODPROCESOPRESTACION, EnumEstadoPaso.Rechazado);
                    }
                }

            }
            #endregion
        }

        public void Actualizar(PrestacionActo_MPE modelo)
        {
            using (PrestacionActoBD contextoBD = new PrestacionActoBD(this.Motor))
            {
                contextoBD.Actualizar(modelo);
            }
        }

        public void ActualizarEstadoActo(decimal codPrestacionActo, decimal estadoActo)
        {
            using (PrestacionActoBD contextoBD = new PrestacionActoBD(this.Motor))
            {
                contextoBD.ActualizarEstadoActo(codPrestacionActo, estadoActo);
            }
        }

        public RespuestaPrestacion_MPE SeleccionarRespuesta(decimal codPrestacionEconomica)
        {
            using (PrestacionActoBD contextoBD = new PrestacionActoBD(this.Motor))
            {
                return contextoBD.SeleccionarRespuesta(codPrestacionEconomica);
            }
        }

        public void ActualizarRespuestaActo(RespuestaPrestacion_MPE modelo)
        {
            using (PrestacionActoBD contextoBD = new PrestacionActoBD(this.Motor))
            {
                contextoBD.ActualizarRespuestaActo(modelo);
            }
        }

        /// <summary>
        /// Deletes an act that is still in progress, restores the benefit's result state, removes
        /// its SharePoint file, and returns the act's RUTA to the caller. Requires the delete (D)
        /// permission on PrestacionActo.
        /// </summary>
        public string Eliminar(decimal codPrestacionActo)
        {
            // Valida Acceso Funcionalidad
            PrestacionEconomicaPrc.ValidarPermiso(this.Motor, EnumPMTAcceso.PrestacionActo, EnumAccion.D);

            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(this.Motor))
            {
                using (PrestacionActoBD prestacionActoBD = new PrestacionActoBD(this.Motor))
                {

                    using (RespuestaPrestacionPrc respuestaPrestacionPrc = new RespuestaPrestacionPrc(Motor))
                    {
                        using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
                        {


                            var prestacionActo = this.Seleccionar(codPrestacionActo);
                            // Acts that are Aprobado, Disponible or Rechazado cannot be deleted;
                            // every other state, for example Pendiente or EnRevision, continues.
                            if (prestacionActo.CODESTADOACTO == (decimal)EnumEstadoActo.Aprobado || prestacionActo.CODESTADOACTO == (decimal)EnumEstadoActo.Disponible || prestacionActo.CODESTADOACTO == (decimal)EnumEstadoActo.Rechazado)
                                throw new ApplicationException("No se puede eliminar un acto administrativo aprobado o rechazado");

                            // Actualiza Estado Prestacion Respuesta
                            respuestaPrestacionPrc.Seleccionar(prestacionActo.CODPRESTACIONECONOMICA);

                            // Se actualiza directamente para no revertir paso de digitación
                            respuestaPrestacionPrc.ActualizarEstado(prestacionActo.CODPRESTACIONECONOMICA, respuestaPrestacionPrc.CodResultadoSecretaria);

                            // Proceso Prestacion x vuelve a leer b/d después de actualizar la prestación
                            var procesoPrestacion = procesoPrestacionPrc.SeleccionarProcesoPrestacion(prestacionActo.CODPRESTACIONECONOMICA).
                                OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();
                            // When the latest benefit step was recorded as AprobadaParcialmente,
                            // that step is removed and the step that becomes latest has its two
                            // trailing values reset to null, reopening it.
                            if (procesoPrestacion.CODESTADOPRESTACION == (decimal)EnumEstadoPrestacionCambio.AprobadaParcialmente)
                            {
                                procesoPrestacionPrc.Eliminar(procesoPrestacion.CODPROCESOPRESTACION);

                                // Actualizar Proceso Prestacion con Fecha Nula
                                procesoPrestacion = procesoPrestacionPrc.SeleccionarProcesoPrestacion(prestacionActo.CODPRESTACIONECONOMICA).
                                    OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();
                                procesoPrestacionPrc.Actualizar(procesoPrestacion.CODPROCESOPRESTACION, null, null);
                            }

                            // The database row goes first and the SharePoint file second; the act
                            // model loaded above still holds NOMBRE and RUTA for the file lookup.
                            prestacionActoBD.Eliminar(codPrestacionActo);

                            // Throws if RUTA does not parse as an EnumPESharepointCarpeta name,
                            // and creates the benefit and type folders if they are missing before
                            // looking for the file.
                            this.EliminarDocumentoSP(prestacionActo);

                            return prestacionActo.RUTA;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Deletes an appeal row only; unlike Eliminar it checks no permission and touches no
        /// SharePoint file.
        /// </summary>
        public void EliminarRecurso(decimal codPrestacionRecurso)
        {
            using (PrestacionActoBD prestacionActoBD = new PrestacionActoBD(this.Motor))
            {
                prestacionActoBD.EliminarRecurso(codPrestacionRecurso);
            }
        }

        #endregion

        #region Web

        /// <summary>
        /// Builds the edit screen for a benefit's acts after checking the select (S) permission:
        /// the act list mapped to its transfer type, the act/petition list, and the act-state
        /// catalogue, each mapped field by field.
        /// </summary>
        public PrestacionActoEditarViewModel CargarPrestacionActo(decimal codPrestacionEconomica)
        {
            // Valida Acceso Funcionalidad
            PrestacionEconomicaPrc.ValidarPermiso(this.Motor, EnumPMTAcceso.PrestacionActo, EnumAccion.S);

            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(this.Motor))
            {
                using (PrestacionActoBD prestacionActoBD = new PrestacionActoBD(this.Motor))
                {

                    // Prestación Actoes
                    PrestacionActoEditarViewModel prestacionActoEditar = new PrestacionActoEditarViewModel();
                    prestacionActoEditar.CodPrestacionEconomica = codPrestacionEconomica;
                    // Each BD row is copied into a new FendaNo transfer object, so later changes
                    // to the view model do not touch the BD results.
                    prestacionActoEditar.PrestacionActoLista = prestacionActoBD.CargarPrestacionActoLista(codPrestacionEconomica).Select(a => new FendaNo.Modelo.PE.TO.PrestacionActo_MPE_TO
                    {
                        CODPRESTACIONACTO = a.CODPRESTACIONACTO, CODPRESTACIONECONOMICA = a.CODPRESTACIONECONOMICA, PRESTACIONACTO = a.PRESTACIONACTO, NUMEROACTO = a.NUMEROACTO,
                        CODESTADOACTO = a.CODESTADOACTO, NOMBRE = a.NOMBRE, NOMBREORIGINAL = a.NOMBREORIGINAL, RUTA = a.RUTA, CODPETICION = a.CODPETICION
                    }).ToList();
                    prestacionActoEditar.PrestacionActoPeticion = prestacionActoBD.CargarPrestacionActoPeticionLista(codPrestacionEconomica);
                    prestacionActoEditar.EstadoActoLista = prestacionActoBD.CargarEstadoActoLista().Select(a => new FendaNo.Modelo.PE.TO.EstadoActo_MPE_TO
                    {
                        CODESTADOACTO = a.CODESTADOACTO, ESTADOACTO = a.ESTADOACTO, LISTAR = a.LISTAR
                    }).ToList();

                    return prestacionActoEditar;
                }
            }
        }

        /// <summary>
        /// Read-only view of a benefit's acts: the employee of the benefit plus only the acts that
        /// are Aprobado, Disponible or Rechazado.
        /// </summary>
        public PrestacionActoConsultarViewModel CargarPrestacionActoEL(decimal codPrestacionEconomica)
        {
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(this.Motor))
            {
                using (PrestacionActoBD prestacionActoBD = new PrestacionActoBD(this.Motor))
                {

                    using (ValidacionInformacionBD validacionBD = new ValidacionInformacionBD(this.Motor))
                    {

                        // Busqueda Prestacion
                        PrestacionEconomica_MPE prestacionEconomica = prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);

                        PrestacionActoConsultarViewModel prestacionActoEditar = new PrestacionActoConsultarViewModel();
                        prestacionActoEditar.CodPrestacionEconomica = codPrestacionEconomica;
                        // Throws if the benefit code does not exist, since prestacionEconomica
                        // would be null here.
                        prestacionActoEditar.Empleado = validacionBD.SeleccionarEmpleado(prestacionEconomica.CODEMPLEADO);
                        prestacionActoEditar.PrestacionActoLista = prestacionActoBD.CargarPrestacionActoPeticionLista(codPrestacionEconomica).
                            FindAll(a => a.CODESTADOACTO == (decimal)EnumEstadoActo.Aprobado || a.CODESTADOACTO == (decimal)EnumEstadoActo.Disponible || a.CODESTADOACTO == (decimal)EnumEstadoActo.Rechazado);
                        prestacionActoEditar.EstadoActoLista = prestacionActoBD.CargarEstadoActoLista();

                        return prestacionActoEditar;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a stored file name from the benefit code, the local time to the second, and the
        /// extension of the current name. The extension is the text after the last dot:
        /// "acta.v2.pdf" gives "pdf", but a name with no dot uses the whole name as the extension.
        /// </summary>
        public string ObtenerNuevoNombreArchivo(string nombreActual, decimal codPrestacionEconomica)
        {
            var extension = nombreActual.Split('.');
            string formato = extension[extension.Length - 1];
            // Two files for the same benefit named within the same second get identical names; the
            // AA tag here, RE and OD below are the only differences between the three builders.
            return $"PRE-PE{codPrestacionEconomica}-AA{DateTime.Now.ToString("yyyyMMddHHmmss")}.{formato}";
        }

        /// <summary>
        /// Same rule as ObtenerNuevoNombreArchivo, with the RE tag.
        /// </summary>
        public string ObtenerNuevoNombreArchivoRecurso(string nombreActual, decimal codPrestacionEconomica)
        {
            var extension = nombreActual.Split('.');
            string formato = extension[extension.Length - 1];
            return $"PRE-PE{codPrestacionEconomica}-RE{DateTime.Now.ToString("yyyyMMddHHmmss")}.{formato}";
        }

        /// <summary>
        /// Same rule as ObtenerNuevoNombreArchivo, with the OD tag.
        /// </summary>
        public string ObtenerNuevoNombreOtroDocumento(string nombreActual, decimal codPrestacionEconomica)
        {
            var extension = nombreActual.Split('.');
            string formato = extension[extension.Length - 1];
            return $"PRE-PE{codPrestacionEconomica}-OD{DateTime.Now.ToString("yyyyMMddHHmmss")}.{formato}";
        }

        #region Recurso

        /// <summary>
        /// Loads the appeal screen for an act after checking the select permission on
        /// PrestacionRecurso; the appeal list is read by the act's benefit code, so it holds every
        /// appeal of that benefit, not only those of this act.
        /// </summary>
        public PrestacionRecursoViewModel CargarPrestacionRecurso(decimal codPrestacionActo)
        {
            // Valida Acceso Funcionalidad
            PrestacionEconomicaPrc.ValidarPermiso(this.Motor, EnumPMTAcceso.PrestacionRecurso, EnumAccion.S);

            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(this.Motor))
            {
                using (PrestacionActoBD prestacionActoBD = new PrestacionActoBD(this.Motor))
                {
                    using (ValidacionInformacionBD validacionBD = new ValidacionInformacionBD(this.Motor))
                    {
                        // Busqueda Acto
                        var prestacionActo = prestacionActoBD.Seleccionar(codPrestacionActo);

                        // Busqueda Prestacion
                        var prestacionEconomica = prestacionEconomicaPrc.Seleccionar(prestacionActo.CODPRESTACIONECONOMICA);

                        PrestacionRecursoViewModel prestacionRecursoViewModel = new PrestacionRecursoViewModel();
                        prestacionRecursoViewModel.CodPrestacionEconomica = prestacionActo.CODPRESTACIONECONOMICA;
                        prestacionRecursoViewModel.CodPrestacionActo = prestacionActo.CODPRESTACIONACTO;
                        prestacionRecursoViewModel.Empleado = validacionBD.SeleccionarEmpleado(prestacionEconomica.CODEMPLEADO);
                        prestacionRecursoViewModel.PrestacionRecursoLista = prestacionActoBD.CargarPrestacionRecursoLista(prestacionActo.CODPRESTACIONECONOMICA);

                        return prestacionRecursoViewModel;
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the benefit's employee through its CODEMPLEADO; a missing benefit throws at the
        /// member access.
        /// </summary>
        public Empleado SeleccionarEmpleado(decimal codPrestacionEconomica)
        {
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(this.Motor))
            {
                using (ValidacionInformacionBD validacionBD = new ValidacionInformacionBD(this.Motor))
                {
                    // Busqueda Prestacion
                    var prestacionEconomica = prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);

                    // Información Empleado
                    return validacionBD.SeleccionarEmpleado(prestacionEconomica.CODEMPLEADO);
                }
            }
        }

        #endregion

        #region Peticion

        /// <summary>
        /// Builds the workflow view of an act: its petition file, its process history, who holds
        /// the current step and whether the session user may act, sign or restart the petition.
        /// </summary>
        public PrestacionPeticionViewModel CargarPrestacionPeticion(decimal codPrestacionActo)
        {
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(this.Motor))
            {
                using (PrestacionActoBD prestacionActoBD = new PrestacionActoBD(this.Motor))
                {
                    using (ValidacionInformacionBD validacionBD = new ValidacionInformacionBD(this.Motor))
                    {
                        using (ReportePrc reportePrc = new ReportePrc(this.Motor))
                        {

                            // Busqueda Acto
                            PrestacionPeticionViewModel prestacionPeticionViewModel = new PrestacionPeticionViewModel();
                            var prestacionActo = prestacionActoBD.Seleccionar(codPrestacionActo);
                            prestacionPeticionViewModel.CodPeticion = prestacionActo.CODPETICION;
                            // The petition fields stay unset when no petition file exists, which
                            // later leaves PeticionEstado empty and blocks the restart check.
                            PeticionArchivo_M archivo = reportePrc.SeleccionarPeticionArchivo(prestacionActo.CODPETICION);
                            if (archivo != null)
                            {
                                prestacionPeticionViewModel.Peticion = archivo.PETICION;
                                prestacionPeticionViewModel.Archivo = archivo.ARCHIVO;
                                prestacionPeticionViewModel.NombreArchivo = archivo.NOMBREARCHIVO;
                                prestacionPeticionViewModel.PeticionEstado = archivo.ESTADO;
                            }
                            prestacionPeticionViewModel.CodPrestacionEconomica = prestacionActo.CODPRESTACIONECONOMICA;
                            prestacionPeticionViewModel.ProcesoActoLista = this.SeleccionarProcesoActo(prestacionActo.CODPRESTACIONACTO);
                            prestacionPeticionViewModel.CodPrestacionActo = codPrestacionActo;
                            // Rol starts empty and stays so for finished acts; only acts still in
                            // the workflow get a role below.
                            prestacionPeticionViewModel.Rol = string.Empty;

                            // Aprobado, Reversado, Disponible and Rechazado acts are closed, so
                            // nobody may act on them and the signing and role fields keep their
                            // defaults.
                            if (prestacionActo.CODESTADOACTO == (decimal)EnumEstadoActo.Aprobado
                                || prestacionActo.CODESTADOACTO == (decimal)EnumEstadoActo.Reversado
                                || prestacionActo.CODESTADOACTO == (decimal)EnumEstadoActo.Disponible
                                || prestacionActo.CODESTADOACTO == (decimal)EnumEstadoActo.Rechazado)
                                prestacionPeticionViewModel.EsUsuario = false;
                            else
                            {
                                // Busqueda Proceso Acto Actual
                                var procesoActual = prestacionPeticionViewModel.ProcesoActoLista.OrderBy(x => x.CODPROCESOACTO).LastOrDefault();

                                // Busqueda Paso Acto Actual
                                var pasoActoActual = this.SeleccionarPasoActo(procesoActual.CODPASOACTO);

                                prestacionPeticionViewModel.Rol = pasoActoActual.ROL;

                                // Valida si Usuario es de la Sesion
                                prestacionPeticionViewModel.EsUsuario = procesoActual.USUARIO == Motor.Certificado.Usuario;

                                // Valida si lleva paso de firma
                                prestacionPeticionViewModel.PasaAFirma = pasoActoActual.PASAAFIRMA == "S";

                                if (prestacionActo.CODESTADOACTO == (decimal)EnumEstadoActo.PendienteFirma)
                                {
                                    prestacionPeticionViewModel.EsProcesoFirma = true;

                                    // TieneFirma
                                    var firmaDigitalLista = reportePrc.SeleccionarFirmaDigitalGestionar(prestacionPeticionViewModel.CodPeticion);
                                    // TieneFirma is set only when at least two signatures exist,
                                    // and then is true only if all have ESTADO "H"; with zero or
                                    // one signature it keeps its default value.
                                    if (firmaDigitalLista.Count >= 2)
                                        prestacionPeticionViewModel.TieneFirma = firmaDigitalLista.All(a => a.ESTADO == "H");
                                }

                                // For steps that go to signing, the displayed role is replaced by
                                // the benefit's USUARIOASIGNADO.
                                if (prestacionPeticionViewModel.PasaAFirma)
                                    prestacionPeticionViewModel.Rol = prestacionEconomicaPrc.Seleccionar(prestacionActo.CODPRESTACIONECONOMICA).USUARIOASIGNADO;
                            }

                            // Validar si puede reiniciar
                            ValidarSiPuedeReiniciarActo(prestacionPeticionViewModel);

                            return prestacionPeticionViewModel;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Refreshes only the process history of a view model posted back by the caller; all other
        /// fields are returned as received.
        /// </summary>
        public PrestacionPeticionViewModel CargarPrestacionPeticion(PrestacionPeticionViewModel prestacionPeticion)
        {
            prestacionPeticion.ProcesoActoLista = this.SeleccionarProcesoActo(prestacionPeticion.CodPrestacionActo);
            return prestacionPeticion;
        }

        /// <summary>
        /// Records the current reviewer's decision on the act and then either advances to the next
        /// step, starts signing, or sends the act back. Aprobar equal to "S" approves; any other
        /// value, including null, counts as a rejection.
        /// </summary>
        public void GuardarPrestacionPeticion(PrestacionPeticionViewModel prestacionPeticion)
        {
            using (PrestacionActoBD prestacionActoBD = new PrestacionActoBD(this.Motor))
            {
                decimal codPasoActo = 0, est = 0;
                string usuario = string.Empty;

                var procesoActoLista = this.SeleccionarProcesoActo(prestacionPeticion.CodPrestacionActo);
                bool aprobar = prestacionPeticion.Aprobar == "S" ? true : false;

                // Busqueda Proceso Acto Actual
                var procesoActoActual = procesoActoLista.OrderBy(x => x.CODPROCESOACTO).LastOrDefault();
                usuario = prestacionPeticion.Usuario;
                codPasoActo = procesoActoActual.CODPASOACTO;

                // Guardar Información ProcesoActo -> APROBADO
                procesoActoActual.MOTIVO = prestacionPeticion.Motivo;
                procesoActoActual.APROBADO = prestacionPeticion.Aprobar;
                this.Actualizar(procesoActoActual);

                // Nuevo Estado Acto

                // Busqueda Paso Acto Actual
                PasoActo_MPE pasoActo;
                // Approval keeps the current step and the requesting user; rejection switches to
                // the first process row (lowest code), its step and its user, with state
                // Pendiente.
                if (aprobar)
                    est = (decimal)EnumEstadoActo.EnRevision;
                else
                {
                    var procesoActo = procesoActoLista.OrderBy(x => x.CODPROCESOACTO).FirstOrDefault();
                    est = (decimal)EnumEstadoActo.Pendiente;
                    usuario = procesoActo.USUARIO;
                    codPasoActo = procesoActo.CODPASOACTO;
                }

                pasoActo = this.SeleccionarPasoActo(codPasoActo);
                // Approval on a step with PASAAFIRMA "N" moves straight to the next step as
                // EnRevision. Approval on any other step starts signing and records
                // PendienteFirma; a rejection ends in AprobarPrestacionPeticion.
                if (pasoActo.PASAAFIRMA == "N" & aprobar)
                    this.InsertarProceso(prestacionPeticion.CodPrestacionActo, est, codPasoActo, usuario);
                else if (aprobar)
                {
                    // Signing users are taken from the process list read before the decision was
                    // saved, so the list still ends at the current step.
                    FirmarDocumento(prestacionPeticion.CodPrestacionActo, procesoActoLista);

                    // No inserta proceso correcto, se insertará cuando termine proceso firma
                    InsertarProceso(prestacionPeticion.CodPrestacionActo, (decimal)EnumEstadoActo.PendienteFirma, codPasoActo, usuario);
                }
                else
                    AprobarPrestacionPeticion(prestacionPeticion, string.Empty, "devolver", false);
            }
        }

        /// <summary>
        /// Closes the act workflow: sets the act to Aprobado or Reversado, optionally updates the
        /// last process row, advances the benefit step and, on approval, stores the signed document
        /// and emails a notice. Any non-empty continuar means approval; any non-blank devolver
        /// makes the step Incorrecto.
        /// </summary>
        public void AprobarPrestacionPeticion(PrestacionPeticionViewModel prestacionPeticion, string continuar, string devolver, bool registrarUltimoPaso = true)
        {
            // Obtener Documento de Repositorio de Capital Humano
            decimal codEstadoActo = 0;

            // A whitespace-only continuar counts as Aprobado here but skips the document and date
            // blocks, which test IsNullOrWhiteSpace.
            if (!string.IsNullOrEmpty(continuar))
                codEstadoActo = (decimal)EnumEstadoActo.Aprobado;
            else
                codEstadoActo = (decimal)EnumEstadoActo.Reversado;

            if (!string.IsNullOrWhiteSpace(continuar))
            {
                try
                {
                    using (ReportePrc reportePrc = new ReportePrc(Motor))
                    {
                        var peticionArchivo = reportePrc.SeleccionarPeticionArchivo(prestacionPeticion.CodPeticion);
                        if (peticionArchivo != null)
                        {
                            // The original name is the trimmed PETICION plus the stored FORMATO,
                            // for example "Oficio" and "pdf" giving "Oficio.pdf", which then
                            // yields a PRE-PE…-AA name with the "pdf" extension.
                            var nombreActual = peticionArchivo.PETICION.Trim() + "." + peticionArchivo.FORMATO;
                            var nombreActoAdministrativo = ObtenerNuevoNombreArchivo(nombreActual, prestacionPeticion.CodPrestacionEconomica);
                            PrestacionDocumentoNasPrc prestacionDocumentoNasPrc = new PrestacionDocumentoNasPrc();
                            using (MemoryStream stream = new MemoryStream(peticionArchivo.ARCHIVOBYTE))
                            {
                                prestacionDocumentoNasPrc.CargarDocumento(prestacionPeticion.CodPrestacionEconomica, EnumPECarpeta.PreActo, stream, nombreActoAdministrativo);
                                // The act row is updated only after the upload call returns, so a
                                // failed upload leaves the act's file fields unchanged.
                                this.ActualizarArchivoActo(prestacionPeticion.CodPrestacionActo, nombreActoAdministrativo, nombreActual, EnumPECarpeta.PreActo.ToString());
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in the lookup, upload or row update is rethrown as an
                    // ApplicationException that keeps only the inner message, and the act state
                    // has not been changed yet.
                    throw new ApplicationException($"Error guardando el documento en el repositorio: {ex.Message}");
                }

                // Act Fecha Firma 
                using (ReportePrc reportePrc = new ReportePrc(Motor))
                {
                    // The act date becomes the modification date of the last signature returned;
                    // this expects at least one signature and an existing response row, otherwise
                    // a null member access throws.
                    var firma = reportePrc.SeleccionarFirmaDigitalGestionar(prestacionPeticion.CodPeticion).LastOrDefault();
                    var respuesta = this.SeleccionarRespuesta(prestacionPeticion.CodPrestacionEconomica);
                    respuesta.FECHAACTOADMINISTRATIVO = firma.FECHAMODIFICACION;
                    this.ActualizarRespuestaActo(respuesta);
                }
            }

            // Actualizar prestación actos
            string aprobado = codEstadoActo == (decimal)EnumEstadoActo.Aprobado ? "S" : "N";
            // The act state is written before the process row and the benefit step, in that order.
            this.ActualizarEstadoActo(prestacionPeticion.CodPrestacionActo, codEstadoActo);

            // Actualiza el proceso solo si se requiere
            if (registrarUltimoPaso)
            {
                // The process list is read again so the row updated is the current latest one,
                // including any row inserted since the caller's last read.
                var procesoActoLista = this.SeleccionarProcesoActo(prestacionPeticion.CodPrestacionActo);

                // Busqueda Proceso Acto Actual
                var procesoActoActual = procesoActoLista.OrderBy(x => x.CODPROCESOACTO).LastOrDefault();
                procesoActoActual.MOTIVO = prestacionPeticion.Motivo;
                procesoActoActual.APROBADO = aprobado;
                this.Actualizar(procesoActoActual);
            }

            EnumEstadoPaso estadoPaso = EnumEstadoPaso.Correcto;
            estadoPaso = !string.IsNullOrWhiteSpace(devolver) ? EnumEstadoPaso.Incorrecto : estadoPaso;

            // Actualiza Estado Prestacion
            using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(this.Motor))
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(this.Motor))
                {
                    var prestacionEconomica = new PrestacionEconomica_MPE() { CODPRESTACIONECONOMICA = prestacionPeticion.CodPrestacionEconomica };
                    var procesoPrestacion = procesoPrestacionPrc.SeleccionarProcesoPrestacion(prestacionPeticion.CodPrestacionEconomica).
                        OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();
                    // Same latest-step rule as elsewhere: the benefit process row with the highest
                    // CODPROCESOPRESTACION is closed with the outcome chosen above.
                    prestacionEconomicaPrc.TransaccionSiguientePaso(prestacionEconomica, procesoPrestacion.CODPROCESOPRESTACION, estadoPaso);
                }
            }

            if (!string.IsNullOrWhiteSpace(continuar))
            {
                using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(this.Motor))
                {
                    using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(this.Motor))
                    {
                        // Envía Correo Cambio de Estado
                        try
                        {
                            PeticionArchivo_M peticionArchivo = new PeticionArchivo_M();
                            using (ReportePrc reportePrc = new ReportePrc(Motor))
                            {
                                peticionArchivo = reportePrc.SeleccionarPeticionArchivo(prestacionPeticion.CodPeticion);
                            }
                            procesoPrestacionPrc.EnviarCorreo(prestacionPeticion.CodPrestacionEconomica, NotificacionCorreo_ME.TipoCorreo.PEACTDIS, peticionArchivo);
                        }
                        catch (Exception ex)
                        {
                            // Inserta Observacion con el Error y que se siga tranquilo normalmente
                            prestacionEconomicaPrc.InsertarPrestacionObservacion(prestacionPeticion.CodPrestacionEconomica, "Mensaje en el intento de envío de correo: " + ex.Message);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Starts the signing of an act's petition with three users taken from the act's process
        /// rows in code order: the first row is procesoContraVia, the last is procesoFirma, and
        /// procesoVistoBueno is the second-highest when there are at least three rows, else the
        /// first. For codes 4, 7, 9 this gives 4, 7 and 9; for 4 and 7 it gives 4, 4 and 7.
        /// </summary>
        public void FirmarDocumento(decimal codPrestacionActo, List<ProcesoActo_MPE> procesosActos)
        {
            using (ReportePrc reportePrc = new ReportePrc(Motor))
            {
                var procesoContraVia = procesosActos.OrderBy(x => x.CODPROCESOACTO).FirstOrDefault();
                var procesoFirma = procesosActos.OrderBy(x => x.CODPROCESOACTO).LastOrDefault();
                var procesoVistoBueno = procesoContraVia;

                if (procesosActos.Count >= 3)
                {
                    procesoVistoBueno = procesosActos.OrderByDescending(x => x.CODPROCESOACTO).Skip(1).Take(1).FirstOrDefault();
                }

                PrestacionActo_MPE prestacionActo = this.Seleccionar(codPrestacionActo);
                Peticion_MPE peticion = reportePrc.SeleccionarPeticion(prestacionActo.CODPETICION);

                // Requiere Firma a Si
                reportePrc.ActualizarRequiereFirma(peticion.CODREPORTE.Value, "S");

                reportePrc.ActualizarPeticionEstado(peticion.CODPETICION, "I", procesoContraVia.USUARIO,
                    procesoVistoBueno.USUARIO, procesoFirma.USUARIO);
            }
        }

        public List<ProcesoActo_MPE> SeleccionarProcesoActo(decimal codPrestacionActo)
        {
            using (PrestacionActoBD contextoBD = new PrestacionActoBD(this.Motor))
            {
                return contextoBD.SeleccionarProcesoActo(codPrestacionActo);
            }
        }

        /// <summary>
        /// Writes estadoActo on the act, then appends a new open process row (APROBADO, FECHA and
        /// MOTIVO null) for the step that follows codPasoActo, assigned to usuario.
        /// </summary>
        public void InsertarProceso(decimal codPrestacionActo, decimal estadoActo, decimal codPasoActo, string usuario)
        {
            // Act Acto
            this.ActualizarEstadoActo(codPrestacionActo, estadoActo);

            // Siguiente
            codPasoActo = this.SeleccionarPasoActoSiguiente(codPasoActo).CODPASOACTO;

            // Inserta Proceso
            ProcesoActo_MPE procesoActo = new ProcesoActo_MPE()
            {
                CODPRESTACIONACTO = codPrestacionActo,
                CODPASOACTO = codPasoActo,
                APROBADO = null,
                FECHA = null,
                MOTIVO = null,
                USUARIO = usuario
            };

            this.Insertar(procesoActo);
        }

        public void Insertar(ProcesoActo_MPE modelo)
        {
            using (PrestacionActoBD contextoBD = new PrestacionActoBD(this.Motor))
            {
                contextoBD.InsertarProcesaoActo(modelo);
            }

        }

        /// <summary>
        /// Returns the next act number for an entity, benefit type and year, as computed by the BD
        /// layer.
        /// </summary>
        public decimal ObtenerConsecutivoActo(decimal codEntidad, decimal codTipoPrestacion, decimal vigencia)
        {
            using (PrestacionActoBD contextoBD = new PrestacionActoBD(this.Motor))
            {
                return contextoBD.ObtenerConsecutivoActo(codEntidad, codTipoPrestacion, vigencia);
            }
        }

        public void Actualizar(ProcesoActo_MPE modelo)
        {
            using (PrestacionActoBD contextoBD = new PrestacionActoBD(this.Motor))
            {
                contextoBD.ActualizarProcesaoActo(modelo);
            }
        }

        public PasoActo_MPE SeleccionarPasoActo(decimal codPasoActo)
        {
            using (PrestacionActoBD prestacionActoBD = new PrestacionActoBD(this.Motor))
            {
                return prestacionActoBD.SeleccionarPasoActo(codPasoActo);
            }
        }

        public List<PasoActo_MPE> SeleccionarPasosActo()
        {
            using (PrestacionActoBD prestacionActoBD = new PrestacionActoBD(this.Motor))
            {
                return prestacionActoBD.SeleccionarPasosActo();
            }
        }

        public PasoActo_MPE SeleccionarPasoActoSiguiente(decimal codPasoActo)
        {
            using (PrestacionActoBD prestacionActoBD = new PrestacionActoBD(this.Motor))
            {
                return prestacionActoBD.SeleccionarPasoActoSiguiente(codPasoActo);
            }
        }

        public List<RolUsuario_MPE> CargarListaUsuario(string rol)
        {
            using (PrestacionActoBD db = new PrestacionActoBD(this.Motor))
            {
                return db.CargarListaUsuario(rol);
            }
        }

        private void ActualizarArchivoActo(decimal codPrestacionActo, string nombreNuevo, string nombreActual, string ruta)
        {
            using (PrestacionActoBD db = new PrestacionActoBD(this.Motor))
            {
                db.ActualizarArchivoActo(codPrestacionActo, nombreNuevo, nombreActual, ruta);
            }
        }

        /// <summary>
        /// Builds an act number as entity SIGLA + type LETRA + current year + consecutive. The
        /// "000000.##" format pads to six digits and keeps up to two decimals, so 42 gives
        /// "000042", 1234567 gives "1234567" and 42.5 gives "000042.5".
        /// </summary>
        public string ObtenerNumeroActo(decimal codPrestacionEconomica)
        {
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(this.Motor))
            {
                var prestacionEconomica = prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
                var entidad = prestacionEconomicaPrc.SeleccionarEntidad(prestacionEconomica.CODENTIDAD);
                var tipoPrestacion = prestacionEconomicaPrc.SeleccionarTipoPrestacion(prestacionEconomica.CODTIPOPRESTACION);

                // The year comes from the server's local clock, so the consecutive is requested
                // for the calendar year at call time.
                int vigencia = DateTime.Now.Year;
                var cons = this.ObtenerConsecutivoActo(prestacionEconomica.CODENTIDAD, prestacionEconomica.CODTIPOPRESTACION, vigencia);

                var numeroActo = entidad.SIGLA + tipoPrestacion.LETRA + (vigencia).ToString() + cons.ToString("000000.##");
                return numeroActo;
            }
        }

        /// <summary>
        /// Marks an act as Disponible, stamps the response with the notification time and type, and
        /// advances the benefit along the path its secretary result requires.
        /// </summary>
        public void GestionarActoDisponible(PrestacionActo_MPE prestacionActo, EnumTipoNotificacion tipoNotificacion)
        {
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(this.Motor))
            {
                var codPrestacionEconomica = prestacionActo.CODPRESTACIONECONOMICA;
                var usuarioGalbedex = prestacionEconomicaPrc.BuscarUsuarioGalbedex(codPrestacionEconomica);

                // Act Acto
                prestacionActo.CODESTADOACTO = (decimal)EnumEstadoActo.Disponible;
                // The act and response are updated before the result check below, so a missing
                // ResultadoSecretaria throws after both writes.
                this.Actualizar(prestacionActo);

                // Act Respuesta
                var respuesta = this.SeleccionarRespuesta(codPrestacionEconomica);
                respuesta.FECHANOTIFICACION = DateTime.Now;
                respuesta.CODTIPONOTIFICACION = (decimal)tipoNotificacion;
                this.ActualizarRespuestaActo(respuesta);

                // Ver que debe hacer
                var resultadoPrestacion = prestacionEconomicaPrc.ObtenerResultadoPrestacion(codPrestacionEconomica);

                if (resultadoPrestacion.ResultadoSecretaria == null)
                    throw new ApplicationException("No se encontro información de la respuesta de la prestación que permita continuar");

                EnumEstadoPaso estado;
                bool versionRechazada;
                // ESNEGACION is checked first, so a result with both flags "S" takes the rejected
                // path; both rejected paths set versionRechazada, whose negation is the last
                // argument of TransaccionSiguientePaso.
                if (resultadoPrestacion.ResultadoSecretaria.ESNEGACION == "S")
                {
                    estado = EnumEstadoPaso.CambiarEstadoPrestacionRechazada;
                    versionRechazada = true;
                }
                else if (resultadoPrestacion.ResultadoSecretaria.ESREVOCATORIA == "S")
                {
                    estado = EnumEstadoPaso.CambiarEstadoPrestacionDevuelta;
                    versionRechazada = true;
                }
                else
                {
                    estado = EnumEstadoPaso.Correcto;
                    versionRechazada = false;
                }
                                

                // Act Estado Prestacion
                using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(this.Motor))
                {
                    // Unlike the other step transitions, this model also carries the Galbedex user
                    // read at the start, before any update.
                    var prestacionEconomica = new PrestacionEconomica_MPE() { CODPRESTACIONECONOMICA = codPrestacionEconomica, USUARIOFOMAG = usuarioGalbedex };
                    var procesoPrestacion = procesoPrestacionPrc.SeleccionarProcesoPrestacion(codPrestacionEconomica).OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();
                    prestacionEconomicaPrc.TransaccionSiguientePaso(prestacionEconomica, procesoPrestacion.CODPROCESOPRESTACION, estado, true, false, false, false, false, !versionRechazada);
                }
            }
        }

        #endregion

        #endregion

        #region SharePoint

        /// <summary>
        /// Builds the SharePoint context once per instance from the SharepointUrlSitio,
        /// SharepointUsuario and SharepointClave app settings; later calls reuse it.
        /// </summary>
        private void CargarContextoSP()
        {
            if (_sharepointContext == null)
            {
                // Configuración
                string sharepointUrlSitio = ConfigurationManager.AppSettings["SharepointUrlSitio"];
                string sharepointUsuario = ConfigurationManager.AppSettings["SharepointUsuario"];
                string sharepointClave = ConfigurationManager.AppSettings["SharepointClave"];

                // Protocol to send with the request.
                if (ServicePointManager.SecurityProtocol != SecurityProtocolType.SystemDefault)
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                _sharepointContext = new ClientContext(sharepointUrlSitio);

                SecureString passWord = new SecureString();
                // SharePointOnlineCredentials needs the password as a SecureString, so it is
                // copied one character at a time; a missing SharepointClave setting makes
                // ToCharArray throw.
                foreach (char c in sharepointClave.ToCharArray()) passWord.AppendChar(c);
                _sharepointContext.Credentials = new SharePointOnlineCredentials(sharepointUsuario, passWord);
            }
        }

        /// <summary>
        /// Returns the folder Prestaciones/{benefit code}/{folder type}, creating either level when
        /// absent, with Name, Files and Folders loaded so callers can search its files directly.
        /// </summary>
        private Folder ValidarCarpetaSP(decimal codPrestacionEconomica, EnumPESharepointCarpeta sharepointCarpeta)
        {
            CargarContextoSP();

            // Inicio Título 
            List willList = _sharepointContext.Web.Lists.GetByTitle("Prestaciones");
            Folder rootFolder = willList.RootFolder;
            _sharepointContext.Load(rootFolder, k => k.Name, k => k.Folders);
            _sharepointContext.ExecuteQuery();

            // Folder names use decimal.ToString, which keeps the scale: code 15 gives "15" but
            // 15.0 gives "15.0", so the same benefit can map to different folders.
            if (!rootFolder.Folders.Any(x => x.Name == codPrestacionEconomica.ToString()))
            {
                rootFolder.Folders.Add(codPrestacionEconomica.ToString());
                _sharepointContext.ExecuteQuery();

                // The root is reloaded after the add so the lookup on the next lines finds the
                // newly created folder from server state.
                _sharepointContext.Load(rootFolder, k => k.Name, k => k.Folders);
                _sharepointContext.ExecuteQuery();
            }

            Folder folderPrestacion = rootFolder.Folders.FirstOrDefault(x => x.Name == codPrestacionEconomica.ToString());
            _sharepointContext.Load(folderPrestacion, k => k.Name, k => k.Folders);
            _sharepointContext.ExecuteQuery();

            if (!folderPrestacion.Folders.Any(x => x.Name == sharepointCarpeta.ToString()))
            {
                folderPrestacion.Folders.Add(sharepointCarpeta.ToString());
                _sharepointContext.ExecuteQuery();

                // Same reload after creating the type folder, so FirstOrDefault below finds it.
                _sharepointContext.Load(folderPrestacion, k => k.Name, k => k.Folders);
                _sharepointContext.ExecuteQuery();
            }

            Folder folderTipo = folderPrestacion.Folders.FirstOrDefault(x => x.Name == sharepointCarpeta.ToString());
            _sharepointContext.Load(folderTipo, k => k.Name, k => k.Files, k => k.Folders);
            _sharepointContext.ExecuteQuery();
            // Final Título

            return folderTipo;
        }

        /// <summary>
        /// Opens the act's file by exact NOMBRE in the folder named by RUTA (parsed
        /// case-insensitively); an unparseable RUTA throws ArgumentException and a missing file
        /// throws ApplicationException. The caller owns the returned stream.
        /// </summary>
        public Stream CargarDocumentoSP(PrestacionActo_MPE prestacionActo)
        {
            CargarContextoSP();

            EnumPESharepointCarpeta sharepointCarpeta = (EnumPESharepointCarpeta)Enum.Parse(typeof(EnumPESharepointCarpeta), prestacionActo.RUTA, true);
            Folder folderTipo = ValidarCarpetaSP(prestacionActo.CODPRESTACIONECONOMICA, sharepointCarpeta);
            File expedienteFile = folderTipo.Files.FirstOrDefault(x => x.Name == prestacionActo.NOMBRE);
            if (expedienteFile == null)
                throw new ApplicationException("No fue posible cargar el documento " + prestacionActo.NOMBRE);

            string fileRef = expedienteFile.ServerRelativeUrl;
            FileInformation fileInfo = File.OpenBinaryDirect(_sharepointContext, fileRef);

            return fileInfo.Stream;
        }

        /// <summary>
        /// Same lookup as the act overload, applied to an appeal's RUTA and NOMBRE.
        /// </summary>
        public Stream CargarDocumentoSP(PrestacionRecurso_MPE prestacionRecurso)
        {
            CargarContextoSP();

            EnumPESharepointCarpeta sharepointCarpeta = (EnumPESharepointCarpeta)Enum.Parse(typeof(EnumPESharepointCarpeta), prestacionRecurso.RUTA, true);
            Folder folderTipo = ValidarCarpetaSP(prestacionRecurso.CODPRESTACIONECONOMICA, sharepointCarpeta);
            File expedienteFile = folderTipo.Files.FirstOrDefault(x => x.Name == prestacionRecurso.NOMBRE);
            if (expedienteFile == null)
                throw new ApplicationException("No fue posible cargar el documento " + prestacionRecurso.NOMBRE);

            string fileRef = expedienteFile.ServerRelativeUrl;
            FileInformation fileInfo = File.OpenBinaryDirect(_sharepointContext, fileRef);

            return fileInfo.Stream;
        }

        /// <summary>
        /// Delegates to ReportePrc; returns null when the petition has no file.
        /// </summary>
        public PeticionArchivo_M SeleccionarPeticionArchivo(decimal CodPeticion)
        {
            using (ReportePrc prc = new ReportePrc(this.Motor))
            {
                return prc.SeleccionarPeticionArchivo(CodPeticion);
            }
        }

        /// <summary>
        /// Uploads the stream under the type folder, creating folders as needed; SaveBinaryDirect
        /// is called with overwrite true, so a file with the same name is replaced.
        /// </summary>
        public void InsertarDocumentoSP(decimal codPrestacionEconomica, EnumPESharepointCarpeta tipoCarpeta, string archivoNombre, Stream stream)
        {
            CargarContextoSP();

            var folderTipo = ValidarCarpetaSP(codPrestacionEconomica, tipoCarpeta);
            var file = Path.Combine(folderTipo.ServerRelativeUrl, archivoNombre);
            File.SaveBinaryDirect(_sharepointContext, file, stream, true);
        }

        /// <summary>
        /// Deletes the act's file by exact name; a file that is not found is ignored, while an
        /// unparseable RUTA throws.
        /// </summary>
        public void EliminarDocumentoSP(PrestacionActo_MPE prestacionDocumento)
        {
            CargarContextoSP();

            // Nueva Arquitectura
            EnumPESharepointCarpeta sharepointCarpeta = (EnumPESharepointCarpeta)Enum.Parse(typeof(EnumPESharepointCarpeta), prestacionDocumento.RUTA, true);
            Folder folderTipo = ValidarCarpetaSP(prestacionDocumento.CODPRESTACIONECONOMICA, sharepointCarpeta);

            // Una en especial
            File fileDelete = folderTipo.Files.FirstOrDefault(x => x.Name == prestacionDocumento.NOMBRE);
            if (fileDelete != null)
            {
                fileDelete.DeleteObject();
                _sharepointContext.ExecuteQuery();
            }
        }

        #endregion

        #region Reinicio Actos

        /// <summary>
        /// Decides whether the signing petition may be restarted; the flag defaults to false and is
        /// raised only when configuration PRECES_REIACT is "S" and the session user holds a signing
        /// step of a petition with a code and a state.
        /// </summary>
        private void ValidarSiPuedeReiniciarActo(PrestacionPeticionViewModel prestacionPeticion)
        {
            prestacionPeticion.PuedeReiniciarPeticion = false;
            bool reinicioActivo = Motor.LeerConfiguracion2EF("PRECES_REIACT", "N") == "S";

            if (!reinicioActivo) return;

            bool usuarioActivo = prestacionPeticion.EsUsuario && prestacionPeticion.EsProcesoFirma;
            if (usuarioActivo && prestacionPeticion.CodPeticion != decimal.Zero
                && !string.IsNullOrWhiteSpace(prestacionPeticion.PeticionEstado))
            {
                // State "E" is restartable as is, and TieneFirma is cleared so the view does not
                // show the petition as signed.
                if (prestacionPeticion.PeticionEstado == "E")
                {
                    prestacionPeticion.PuedeReiniciarPeticion = true;
                    prestacionPeticion.TieneFirma = false;
                }
                else if (prestacionPeticion.PeticionEstado == "T" && !prestacionPeticion.TieneFirma)
                {
                    // Error, no generó las firmas correctamente, actualiza como errada y la pone en estado error y se puede reiniciar
                    using (ReportePrc prc = new ReportePrc(this.Motor))
                    {
                        // A petition in state "T" without complete signatures is first set to "E"
                        // with a message, which persists the change even though this method is
                        // called from a read.
                        prc.ActualizarPeticionEstado(prestacionPeticion.CodPeticion, "E", "No se generó correctamente el proceso de firmas");
                        prestacionPeticion.PuedeReiniciarPeticion = true;
                        prestacionPeticion.PeticionEstado = "E";
                    }
                }
            }
        }

        /// <summary>
        /// Delegates the restart of the petition to ReportePrc; no permission or state is checked
        /// here, so callers rely on PuedeReiniciarPeticion.
        /// </summary>
        public void ReiniciarActo(decimal codPeticion)
        {
            using (ReportePrc prc = new ReportePrc(this.Motor))
            {
                prc.ReiniciarActo(codPeticion);
            }
        }

        #endregion
    }
}
