/*
 * Loads and saves the response of a traslado prestación and advances its workflow step. Insertar
 * and Actualizar share one sequence: check the permission, load the prestación's general data,
 * check its state code, resolve the chosen result to a report, build a report request, and find
 * the user from the assignment detail queried with 2. They then take the first process code,
 * persist through TrasladoRespuestaBD and, when the step is to be finished, call
 * TrasladoAportePrc.TransaccionSiguientePaso on the same Motor. SeleccionarParaEditar prepares the
 * model they receive, and its Modo says whether to insert or update.
 */
using Newtonsoft.Json;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Reporte_MPE = FendaNo.Modelo.PE.TO.Reporte_MPE_TO;

namespace EvbeLio.PE.Proceso
{
    public class TrasladoRespuestaPrc : PrestacionBasePrc
    {
        //Constructores
        private TrasladoRespuestaBD _trasladoRespuestaBD;
        private TrasladoActoBD _trasladoActoBD;

        /// <summary>
        /// Both data objects are built on the base class's MotorGeneral, and Dispose releases them.
        /// </summary>
        public TrasladoRespuestaPrc(EVROLIN.HG.BD.Motor motor) : base(motor)
        {
            this._trasladoRespuestaBD = new TrasladoRespuestaBD(this.MotorGeneral);
            this._trasladoActoBD = new TrasladoActoBD(this.MotorGeneral);
        }

        /// <summary>
        /// The data objects are disposed only on an explicit dispose; the fields are cleared in
        /// both cases before the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _trasladoRespuestaBD.Dispose();
                _trasladoActoBD.Dispose();
            }
            _trasladoRespuestaBD = null;
            _trasladoActoBD = null;
            base.Dispose(disposing);
        }

        //Implementación

        public TrasladoRespuestaEditar_M SeleccionarParaEditar(decimal codPrestacion)
        {
            // Throws when the prestación has no general data. PasoFlujo and EstadoPaso are set
            // only when a TrasladoActo exists for it, and Actualizar later relies on them.
            TrasladoRespuestaEditar_M memoria = new TrasladoRespuestaEditar_M();
            memoria.CodPrestacion = codPrestacion;

            TrasladoDatosGenerales_M pensionDatosGenerales = _trasladoRespuestaBD.SeleccionarTrasladoDatosGenerales(codPrestacion);
            if (pensionDatosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

            // Paso del flujo
            TrasladoActo_MPE nuevoTrasladoActo = _trasladoActoBD.SeleccionarTrasladoActoCodPrestacion(memoria.CodPrestacion);
            if (nuevoTrasladoActo != null)
            {
                memoria.PasoFlujo = nuevoTrasladoActo.CODTRASLADOACTOFLUJO;
                memoria.EstadoPaso = _trasladoActoBD.SeleccionarTrasladoActoDet(nuevoTrasladoActo.CODTRASLADOACTO).ESTADO;
            }

            // Datos de la prestación
            memoria.TrasladoRespuesta.CODPRESTACION = codPrestacion;
            memoria.CodPrestacion = codPrestacion;
            memoria.CodTipoTraslado = pensionDatosGenerales.PrestacionTraslado.CODTIPOTRASLADO;
            memoria.TipoTraslado = pensionDatosGenerales.TipoTraslado;
            memoria.CodSubTipoTraslado = pensionDatosGenerales.PrestacionTraslado.CODSUBTIPOTRASLADO;
            memoria.SubTipoTraslado = pensionDatosGenerales.SubTipoTraslado;
            // Null name parts concatenate as empty text. Example: Ana, empty, Ruiz, Gomez gives
            // "Ana  Ruiz Gomez", and Replace and Trim reduce it to "Ana Ruiz Gomez".
            memoria.Empleado = (pensionDatosGenerales.PrestacionInfo.NOMBRE1 + " " +
                                pensionDatosGenerales.PrestacionInfo.NOMBRE2 + " " +
                                pensionDatosGenerales.PrestacionInfo.APELLIDO1 + " " +
                                pensionDatosGenerales.PrestacionInfo.APELLIDO2).Replace("  ", " ").Trim();

            // Modo is "I" when no response is stored yet and "U" when one exists.
            TrasladoRespuesta_MPE trasladoRespuesta = _trasladoRespuestaBD.SeleccionarTrasladoRespuesta(codPrestacion);
            // Verifica que no está configurada todavia
            if (trasladoRespuesta == null)
            {
                memoria.TrasladoRespuesta.CODPRESTACION = codPrestacion;
                memoria.Modo = "I";// insertar
            }
            else
            {
                memoria.TrasladoRespuesta = trasladoRespuesta;
                memoria.Modo = "U"; //actualizar;
            }

            return memoria;
        }

        public void Insertar(TrasladoRespuestaEditar_M modelo)
        {
            PrestacionPrc.ValidarPermiso(this.Motor, "SustanciarTraslado", "S");

            TrasladoDatosGenerales_M pensionDatosGenerales = _trasladoRespuestaBD.SeleccionarTrasladoDatosGenerales(modelo.CodPrestacion);
            if (pensionDatosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", modelo.CodPrestacion));

            // Only state codes 11 and 98 are accepted. With 98, result code 1 is also refused:
            // state 98 with result 2 passes, and state 98 with result 1 throws.
            if (pensionDatosGenerales.PrestacionTraslado.CODESTADOPRESTACIONTRASLADO != 11 && pensionDatosGenerales.PrestacionTraslado.CODESTADOPRESTACIONTRASLADO != 98)
                throw new ApplicationException(string.Format("No se puede gestionar la respuesta en el estado actual {0}", pensionDatosGenerales.PrestacionTraslado.CODESTADOPRESTACIONTRASLADO));

            if (pensionDatosGenerales.PrestacionTraslado.CODESTADOPRESTACIONTRASLADO == 98 && modelo.TrasladoRespuesta.CODRESULTBONOSTRASLADOS == 1)
                throw new ApplicationException("No se puede dar una respuestada aprobada en una solicitud rechazada.");

            TrasladoResultado_MPE trasladoResultado = this.ObtenerTrasladoResultado(modelo.TrasladoRespuesta.CODRESULTBONOSTRASLADOS);

            // Built with flow 1 and handed to InsertarRespuesta along with the response.
            TrasladoActo_MPE trasladoActoBD = new TrasladoActo_MPE();
            trasladoActoBD.CODPRESTACION = modelo.CodPrestacion;
            trasladoActoBD.CODTRASLADOACTOFLUJO = 1;

            if (!trasladoResultado.CODREPORTE.HasValue)
                throw new ApplicationException("No se encontró un reporte asociado a la respuesta seleccionada");

            PeticionReporte_M peticionReporte = this.ObtenerPeticionReporte((decimal)trasladoResultado.CODREPORTE, pensionDatosGenerales);

            //verificar sustanciador
            TrasladoAsignacionDet_MPE detAsignacionSustanciador = _trasladoRespuestaBD.SeleccionarTrasladoAsignacionDet(modelo.CodPrestacion,
                2);
            if (detAsignacionSustanciador == null)
                throw new ApplicationException("No fue posible cargar al usuario sustanciador");

            // Procesos
            List<ProcesoPrestacionTraslado_MPE> procesosPrestacion = _trasladoRespuestaBD.SeleccionarProcesosPrestacion(modelo.CodPrestacion);
            // The first process's code identifies the process whose step is finished after the
            // response is saved.
            decimal codProceso = procesosPrestacion.FirstOrDefault().CODPROCESOPRESTACIONTRASLADO;

            // The response is persisted before the step is advanced, and the step advance runs in
            // its own TrasladoAportePrc, disposed right after.
            _trasladoRespuestaBD.InsertarRespuesta(modelo.TrasladoRespuesta, trasladoActoBD, peticionReporte, detAsignacionSustanciador.USUARIO);

            using (TrasladoAportePrc trasladoAportePrc = new TrasladoAportePrc(this.Motor))
            {
                trasladoAportePrc.TransaccionSiguientePaso(pensionDatosGenerales.PrestacionTraslado, codProceso, EnumEstadoPaso.Terminado,
                    true, false, null, null, null, false, null);
            }
        }

        public void Actualizar(TrasladoRespuestaEditar_M modelo)
        {
            PrestacionPrc.ValidarPermiso(this.Motor, "SustanciarTraslado", "S");

            TrasladoDatosGenerales_M pensionDatosGenerales = _trasladoRespuestaBD.SeleccionarTrasladoDatosGenerales(modelo.CodPrestacion);
            if (pensionDatosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", modelo.CodPrestacion));

            // Unlike Insertar, this only refuses state 97 and does not limit the state to 11 or
            // 98.
            if (pensionDatosGenerales.PrestacionTraslado.CODESTADOPRESTACIONTRASLADO == 97)
                throw new ApplicationException("Un proceso con desistimiento tácito no puede tener un resultado diferente a Desistido");

            TrasladoResultado_MPE trasladoResultado = this.ObtenerTrasladoResultado(modelo.TrasladoRespuesta.CODRESULTBONOSTRASLADOS);            

            TrasladoActo_MPE trasladoActoBD = new TrasladoActo_MPE();
            trasladoActoBD.CODPRESTACION = modelo.CodPrestacion;
            trasladoActoBD.CODTRASLADOACTOFLUJO = 1;

            if (!trasladoResultado.CODREPORTE.HasValue)
                throw new ApplicationException("No se encontró un reporte asociado a la respuesta seleccionada");

            PeticionReporte_M peticionReporte = this.ObtenerPeticionReporte((decimal)trasladoResultado.CODREPORTE, pensionDatosGenerales);

            //verificar sustanciador
            TrasladoAsignacionDet_MPE detAsignacionSustanciador = _trasladoRespuestaBD.SeleccionarTrasladoAsignacionDet(modelo.CodPrestacion,
                2);
            if (detAsignacionSustanciador == null)
                throw new ApplicationException("No fue posible cargar al usuario sustanciador");

            // Procesos
            List<ProcesoPrestacionTraslado_MPE> procesosPrestacion = _trasladoRespuestaBD.SeleccionarProcesosPrestacion(modelo.CodPrestacion);
            decimal codProceso = procesosPrestacion.FirstOrDefault().CODPROCESOPRESTACIONTRASLADO;

            // esInsertar is true unless PasoFlujo is 4. terminarPaso is true when EstadoPaso is
            // empty or null, and false when it is "A" or "I". Example: PasoFlujo 1 with "A" throws
            // below. PasoFlujo 4 with "A" saves without advancing the step. PasoFlujo 2 with "T"
            // saves and advances.
            bool esInsertar = modelo.PasoFlujo != 4;
            bool terminarPaso = true;
            if (!string.IsNullOrEmpty(modelo.EstadoPaso))
                terminarPaso = modelo.EstadoPaso != "A" && modelo.EstadoPaso != "I";

            if (esInsertar && !terminarPaso)
                throw new ApplicationException("Ya existe un Acto Administrativo en curso, por favor valide.");

            // Both flags are passed to the data layer, which decides from them how to persist the
            // response and the acto.
            _trasladoRespuestaBD.ActualizarRespuesta(modelo.TrasladoRespuesta, trasladoActoBD, peticionReporte, detAsignacionSustanciador.USUARIO, esInsertar, terminarPaso);

            // The workflow advances only when terminarPaso is true; otherwise the response is
            // saved and the step stays as it is.
            if (terminarPaso)
            {
                using (TrasladoAportePrc trasladoAportePrc = new TrasladoAportePrc(this.Motor))
                {
                    trasladoAportePrc.TransaccionSiguientePaso(pensionDatosGenerales.PrestacionTraslado, codProceso, EnumEstadoPaso.Terminado,
                                true, false, null, null, null, false, null);
                }
            }
        }

        /// <summary>
        /// Builds, but does not save, a report request for the prestación. Insertar and Actualizar
        /// pass it to the data layer together with the response.
        /// </summary>
        public PeticionReporte_M ObtenerPeticionReporte(decimal codReporte, TrasladoDatosGenerales_M pensionDatosGenerales)
        {
            using (var reporteBD = new ReportePrc(this.Motor))
            {
                Reporte_MPE reporte = reporteBD.Seleccionar(codReporte);
                if (reporte == null)
                    throw new ApplicationException(string.Format("No existe el reporte con código {0}", codReporte));

                var parametros = reporteBD.SeleccionarParametroConTipo(reporte.CODREPORTE);

                // Each report parameter gets its value by code. Code 1 takes the prestación's
                // code, codes 2 to 4 take fixed texts, and any other code takes an empty string.
                var valoresParametros = parametros.Select(a => new
                {
                    CodParametro = a.Parametro.CODPARAMETRO,
                    TipoDato = a.ParametroTipo.TIPODATO,
                    Valor = a.Parametro.CODPARAMETRO == 1 ? pensionDatosGenerales.PrestacionInfo.CODPRESTACION.ToString() :
                    a.Parametro.CODPARAMETRO == 2 ? "Proyeccion" :
                    a.Parametro.CODPARAMETRO == 3 ? "RevisionJuridica" :
                    a.Parametro.CODPARAMETRO == 4 ? "RevisionAdministrativa" : string.Empty
                });


                XDocument arbolDatos = new XDocument(
                        new XDeclaration("1.0", "utf-16", null),
                        new XElement("PeticionReporte",
                            new XElement("CodReporte", reporte.CODREPORTE),
                            new XElement("Formato", "PDF"),
                            new XElement("Params",
                                 from c in valoresParametros
                                 orderby c.CodParametro
                                 select
                                 (new XElement("Param",
                                                  new XElement("Cod", c.CodParametro),
                                                  new XElement("Valor", c.Valor),
                                                  new XElement("TipoDato", c.TipoDato))))));

                var writer = new StringWriter();
                var xw = new XmlTextWriter(writer);
                arbolDatos.WriteTo(xw);
                // StringWriter makes the declaration say utf-16. The text is changed to
                // ISO-8859-1, and double quotes become single quotes, before it is stored.
                var paramsXML = writer.ToString().Replace("utf-16", "ISO-8859-1").Replace("\"", "'");

                var parametrosList = valoresParametros.OrderBy(a => a.CodParametro).Select(a => a.Valor);

                // Example: parameters 3 and 1 with prestación 123 give "(123,RevisionJuridica)"
                // after the report name in PETICION.
                var arrayParametros = string.Join(",", parametrosList.ToArray());


                //Guardar petición
                Peticion_MPE peticion = new Peticion_MPE()
                {
                    PETICION = reporte.REPORTE + " (" + arrayParametros + ")",
                    USUARIO = Motor.Certificado.Usuario,
                    PETICIONTIPO = "JR",
                    PARAMXML = paramsXML,
                    ESTADO = "I",
                    ESTADODESCRIPCION = "Iniciado",
                    PROPIETARIO = "ND",
                    CODCONEXION = Motor.Certificado.Entidad,
                    PESO = reporte.PESO,
                    CODREPORTE = reporte.CODREPORTE,
                    USUARIOIP = Motor.Certificado.UsuarioIP,
                    FECHA = DateTime.Now,
                };

                // Returns the unsaved request together with the loaded report; the request's user,
                // connection and IP come from Motor.Certificado.
                PeticionReporte_M peticionReporte = new PeticionReporte_M { Peticion = peticion, Reporte = reporte };
                return peticionReporte;
            }
        }

        public TrasladoResultado_MPE ObtenerTrasladoResultado(decimal codPrestacionResultado)
        {
            // Unlike SeleccionarResultadoTraslado, this throws instead of returning null when no
            // result is configured.
            TrasladoResultado_MPE resultadoTraslado = _trasladoRespuestaBD.SeleccionarResultadoTraslado(codPrestacionResultado);
            if (resultadoTraslado == null)
                throw new ApplicationException("No se ha configurado un reporte asociado al resultado seleccionado");
            
            return resultadoTraslado;
        }

        public TrasladoRespuesta_MPE SeleccionarTrasladoRespuesta(decimal codPrestacion)
        {
            // Passes straight through and returns null when no response is stored.
            return _trasladoRespuestaBD.SeleccionarTrasladoRespuesta(codPrestacion);
        }

        public TrasladoResultado_MPE SeleccionarResultadoTraslado(decimal codPrestacionResultado)
        {
            // Returns null when no result is configured; callers that need a report should use
            // ObtenerTrasladoResultado.
            return _trasladoRespuestaBD.SeleccionarResultadoTraslado(codPrestacionResultado);
        }

    }
}
