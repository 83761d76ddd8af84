/*
 * Loads, saves and updates the response recorded for a bond benefit (prestación), and builds the
 * report request that goes with that response. SeleccionarParaEditar fills an edit model and sets
 * Modo to "I" or "U" depending on whether a response is already stored. Insertar and Actualizar
 * check the "SustanciarBono" permission, the benefit state and the configured result. They then
 * build a report petition through ObtenerPeticionReporte, pass it with the response to the
 * BonoRespuestaBD data layer and, where needed, move the workflow on through BonoPensionalPrc.
 * Both data-access objects are created in the constructor, shared by every method and released in
 * Dispose.
 */
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using System.Xml.Linq;
using System.Xml;
using System.IO;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Reporte_MPE = FendaNo.Modelo.PE.TO.Reporte_MPE_TO;
using PrestacionBono_MPE = EvbeLio.PE.Modelo.PrestacionBono_MPE;
using BonoAsignacionDet_MPE = EvbeLio.PE.Modelo.BonoAsignacionDet_MPE;

namespace EvbeLio.PE.Proceso
{
    public class BonoRespuestaPrc : PrestacionBasePrc
    {
        private BonoRespuestaBD _bonoRespuestaBD;
        private BonoActoBD _bonoActoBD;

        public BonoRespuestaPrc(Motor motor)
            : base(motor)
        {
            // Both data-access objects are built from the base class's MotorGeneral, not from the
            // motor argument directly.
            _bonoRespuestaBD = new BonoRespuestaBD(MotorGeneral);
            _bonoActoBD = new BonoActoBD(MotorGeneral);
        }

        /// <summary>
        /// Managed disposal of the data objects happens only when disposing is true, but the fields
        /// are nulled in both cases, so any later call on this instance fails on a null field.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _bonoRespuestaBD.Dispose();
                _bonoActoBD.Dispose();
            }

            _bonoRespuestaBD = null;
            _bonoActoBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Throws if the benefit has no general data, so callers get either a filled model or an
        /// exception, never a partial model.
        /// </summary>
        public BonoRespuestaEditar_M SeleccionarParaEditar(decimal codPrestacion)
        {
            BonoRespuestaEditar_M modelo = new BonoRespuestaEditar_M
            {
                CodPrestacion = codPrestacion
            };

            
            BonoDatosGenerales_M bonoDatosGenerales = _bonoRespuestaBD.SeleccionarBonoDatosGenerales(codPrestacion);

            if (bonoDatosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

            BonoActo_MPE bonoActo = _bonoActoBD.SeleccionarBonoActoCodPrestacion(modelo.CodPrestacion);
            // Workflow step and step state are filled only when an act exists; the act detail
            // returned for that act is used without a null check.
            if (bonoActo != null)
            {
                modelo.PasoFlujo = bonoActo.CODBONOACTOFLUJO;
                modelo.EstadoPaso = _bonoActoBD.SeleccionarBonoActoDet(bonoActo.CODBONOACTO).ESTADO;
            }
            modelo.BonoRespuesta.CODPRESTACION = codPrestacion;
            modelo.CodPrestacion = codPrestacion;
            modelo.CodTipoBono = bonoDatosGenerales.PrestacionBono.CODTIPOBONO;
            modelo.TipoBono = bonoDatosGenerales.TipoBono;
            modelo.CodSubTipoBono = bonoDatosGenerales.PrestacionBono.CODSUBTIPOBONO;
            modelo.SubTipoBono = bonoDatosGenerales.SubTipoBono;
            // Joins the four name parts and collapses double spaces, so an empty NOMBRE2 turns
            // "Ana  Ruiz Gil" into "Ana Ruiz Gil"; null parts are treated as empty by
            // string.Concat.
            modelo.Empleado = string.Concat(bonoDatosGenerales.PrestacionInfo.NOMBRE1, " ", bonoDatosGenerales.PrestacionInfo.NOMBRE2, " ", bonoDatosGenerales.PrestacionInfo.APELLIDO1, " ", bonoDatosGenerales.PrestacionInfo.APELLIDO2).Replace("  ", " ").Trim();
            
            BonoRespuesta_MPE bonoRespuesta = _bonoRespuestaBD.SeleccionarBonoRespuesta(codPrestacion);

            // No stored response means insert mode "I" and the default response object is kept;
            // otherwise the stored response replaces it and the mode becomes "U".
            if (bonoRespuesta == null)
            {
                modelo.BonoRespuesta.CODPRESTACION = codPrestacion;
                modelo.Modo = "I";
            }
            else
            {
                modelo.BonoRespuesta = bonoRespuesta;
                modelo.Modo = "U";
            }

            return modelo;
        }

        /// <summary>
        /// Creates a response and the act and report petition that go with it, then advances the
        /// workflow with the step marked Finalizado.
        /// </summary>
        public void Insertar(BonoRespuestaEditar_M modelo)
        {
            PrestacionPrc.ValidarPermiso(this.Motor, "SustanciarBono", "S");
            BonoDatosGenerales_M bonoDatosGenerales = _bonoRespuestaBD.SeleccionarBonoDatosGenerales(modelo.CodPrestacion);

            if (bonoDatosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", modelo.CodPrestacion));

            // Only benefits in state 11 or 98 accept a new response; in state 98 the error text
            // calls the request rejected and result code 1 is refused.
            if (bonoDatosGenerales.PrestacionBono.CODESTADOPRESTACIONBONO != 11m &&
                bonoDatosGenerales.PrestacionBono.CODESTADOPRESTACIONBONO != 98m)
                throw new ApplicationException(string.Format("No se puede gestionar la respuesta en el estado actual {0}", bonoDatosGenerales.PrestacionBono.CODESTADOPRESTACIONBONO));
            if (bonoDatosGenerales.PrestacionBono.CODESTADOPRESTACIONBONO == 98m && modelo.BonoRespuesta.CODRESULTBONOSTRASLADOS == 1)
                throw new ApplicationException("No se puede dar una respuestada aprobada en una solicitud rechazada.");
            // Throws when the chosen result has no configuration, so bonoResultado is never null
            // past this line.
            BonoResultado_MPE bonoResultado = this.ObtenerBonoResultado(modelo.BonoRespuesta.CODRESULTBONOSTRASLADOS);

            // The new act always starts at flow step 1.
            BonoActo_MPE bonoActo = new BonoActo_MPE
            {
                CODPRESTACION = modelo.CodPrestacion,
                CODBONOACTOFLUJO = 1m,
            };
            if (!bonoResultado.CODREPORTE.HasValue)
                throw new ApplicationException("No se encontró un reporte asociado a la respuesta seleccionada");

            // The report petition is built before any write, so a missing report stops the insert
            // with nothing saved.
            PeticionReporte_M peticionReporte = this.ObtenerPeticionReporte(bonoResultado.CODREPORTE.Value, bonoDatosGenerales);

            // Looks up the assignment detail with code 2, whose user is handed to the data layer
            // as the substantiating user.
            BonoAsignacionDet_MPE Sustanciador = _bonoRespuestaBD.SeleccionarBonoAsignacionDet(modelo.CodPrestacion, 2m);
            if (Sustanciador == null)
                throw new ApplicationException("No fue posible cargar al usuario sustanciador");
            List<ProcesoPrestacionBono_MPE> ListaProcesoPrestacion = _bonoRespuestaBD.SeleccionarProcesosPrestacion(modelo.CodPrestacion);
            // Takes the process code from the first process returned; the code relies on the list
            // having at least one entry.
            decimal CodProcesoPrestacion = ListaProcesoPrestacion.FirstOrDefault().CODPROCESOPRESTACIONBONO;
            // The response is written before the workflow step advances, so a failure in
            // TransaccionSiguientePaso leaves the response already saved.
            _bonoRespuestaBD.InsertarRespuesta(modelo.BonoRespuesta, bonoActo, peticionReporte, Sustanciador.USUARIO);
            using (BonoPensionalPrc bonoPensionalPrc = new BonoPensionalPrc(this.Motor))
                bonoPensionalPrc.TransaccionSiguientePaso(bonoDatosGenerales.PrestacionBono, null, CodProcesoPrestacion, EnumEstadoPaso.Finalizado, true, false, null, null, null, false, null);
        }

        /// <summary>
        /// Same checks and petition as Insertar, except there is no 11/98 state check; state 97 is
        /// refused, per its message a tacit withdrawal.
        /// </summary>
        public void Actualizar(BonoRespuestaEditar_M modelo)
        {
            PrestacionPrc.ValidarPermiso(this.Motor, "SustanciarBono", "S");
            BonoDatosGenerales_M bonoDatosGenerales = _bonoRespuestaBD.SeleccionarBonoDatosGenerales(modelo.CodPrestacion);

            if (bonoDatosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", modelo.CodPrestacion));
            if (bonoDatosGenerales.PrestacionBono.CODESTADOPRESTACIONBONO == 97m)
                throw new ApplicationException("Un proceso con desistimiento tácito no puede tener un resultado diferente a Desistido");
            BonoResultado_MPE bonoResultado = this.ObtenerBonoResultado(modelo.BonoRespuesta.CODRESULTBONOSTRASLADOS);

            BonoActo_MPE bonoActo = new BonoActo_MPE
            {
                CODPRESTACION = modelo.CodPrestacion,
                CODBONOACTOFLUJO = 1m,
            };
            if (!bonoResultado.CODREPORTE.HasValue)
                throw new ApplicationException("No se encontró un reporte asociado a la respuesta seleccionada");

            PeticionReporte_M PeticionReporte = this.ObtenerPeticionReporte(bonoResultado.CODREPORTE.Value, bonoDatosGenerales);

            BonoAsignacionDet_MPE Sustanciador = _bonoRespuestaBD.SeleccionarBonoAsignacionDet(modelo.CodPrestacion, 2m);
            if (Sustanciador == null)
                throw new ApplicationException("No fue posible cargar al usuario sustanciador");
            List<ProcesoPrestacionBono_MPE> ListaProcesoPrestacion = _bonoRespuestaBD.SeleccionarProcesosPrestacion(modelo.CodPrestacion);
            decimal CodProcesoPrestacion = ListaProcesoPrestacion.FirstOrDefault().CODPROCESOPRESTACIONBONO;
            bool FlujoTransaccional = modelo.PasoFlujo != 4m; // En la edición de reconocimiento no se transacciona el preview
            bool MostrarPreview = true;
            // With no step state, the preview is shown; states "A" and "I" turn it off. For
            // example, EstadoPaso "A" gives MostrarPreview false, so the workflow does not advance
            // below.
            if (!string.IsNullOrEmpty(modelo.EstadoPaso))
                MostrarPreview = (modelo.EstadoPaso != "A" && modelo.EstadoPaso != "I");

            // Both flags go to the data layer, which decides how the update and preview are
            // handled.
            _bonoRespuestaBD.ActualizarRespuesta(modelo.BonoRespuesta, bonoActo, PeticionReporte, Sustanciador.USUARIO, FlujoTransaccional, MostrarPreview);
            if (MostrarPreview)
            {
                using (BonoPensionalPrc bonoPensionalPrc = new BonoPensionalPrc(this.Motor))
                    bonoPensionalPrc.TransaccionSiguientePaso(bonoDatosGenerales.PrestacionBono, null, CodProcesoPrestacion, EnumEstadoPaso.Finalizado, true, false, null, null, null, false, null);
            }
        }
        /// <summary>
        /// Builds an unsaved petition record for the report tied to a result; Insertar and
        /// Actualizar pass it to the data layer for storing.
        /// </summary>
        public PeticionReporte_M ObtenerPeticionReporte(decimal codReporte, BonoDatosGenerales_M pensionDatosGenerales)
        {
            using (ReportePrc reportePrc = new ReportePrc(this.Motor))
            {
                Reporte_MPE reporte = reportePrc.Seleccionar(codReporte);

                if (reporte == null)
                    throw new ApplicationException(string.Format("No existe el reporte con código {0}", codReporte));
                List<ParametroReporte_M> ListaparametroReporte_M = reportePrc.SeleccionarParametroConTipo(reporte.CODREPORTE);
                // Parameter codes 1 to 4 get fixed values, with code 1 taking the benefit code;
                // any other code gets an empty string.
                var ListaParametrosXML = ListaparametroReporte_M.Select(a => new
                {
                    CodParametro = a.Parametro.CODPARAMETRO,
                    TipoDato = a.ParametroTipo.TIPODATO,
                    Valor = a.Parametro.CODPARAMETRO == 1 ? pensionDatosGenerales.PrestacionInfo.CODPRESTACION.ToString() : // Codigo prestacion 
                     a.Parametro.CODPARAMETRO == 2 ? "Proyeccion" : // Simulacion
                     a.Parametro.CODPARAMETRO == 3 ? "RevisionJuridica" : // llega revision juridica, porque desde el certificado, no llega.
                     a.Parametro.CODPARAMETRO == 4 ? "RevisionAdministrativa" :
                     string.Empty
                });

                // The XML lists the report code, PDF format and one Param element per parameter,
                // sorted by parameter code.
                XDocument documento = new XDocument(
                    new XDeclaration("1.0", "utf-16", null),
                    new XElement("PeticionReporte",
                         new XElement("CodReporte", reporte.CODREPORTE),
                         new XElement("Formato", "PDF"),
                         new XElement("Params",
                             from o in ListaParametrosXML
                             orderby o.CodParametro
                             select new XElement("Param",
                                 new XElement("Cod", o.CodParametro),
                                 new XElement("Valor", o.Valor),
                                 new XElement("TipoDato", o.TipoDato)
                             ))));
                // The document is serialized to a .NET string. Its declared encoding is then
                // rewritten to ISO-8859-1 and double quotes become single quotes, so the stored
                // text differs from what XDocument wrote.
                StringWriter Escritor = new StringWriter();
                XmlTextWriter EscritorXml = new XmlTextWriter(Escritor);
                documento.WriteTo(EscritorXml);
                string Xml = Escritor.ToString().Replace("utf-16", "ISO-8859-1").Replace("\"", "'");

                // The same sorted values feed the readable petition text. For example, parameters
                // 1 and 2 for benefit 1234 give "REPORTE (1234,Proyeccion)".
                IEnumerable<string> Valores = from a in ListaParametrosXML
                                              orderby a.CodParametro
                                              select a.Valor;

                
                string ParametrosEnvioJuridica = string.Join(",", Valores.ToArray());
                
                string Peticion = reporte.REPORTE + " (" + ParametrosEnvioJuridica + ")";

                // User, connection and client IP come from the motor's certificate; the petition
                // starts in state "I" with the description "Iniciado".
                Peticion_MPE peticion = new Peticion_MPE
                {
                    PETICION = Peticion,
                    USUARIO = this.Motor.Certificado.Usuario,
                    PETICIONTIPO = "JR", // Juridica
                    PARAMXML = Xml,
                    ESTADO = "I",
                    ESTADODESCRIPCION = "Iniciado",
                    PROPIETARIO = "ND",
                    CODCONEXION = this.Motor.Certificado.Entidad,
                    PESO = reporte.PESO,
                    CODREPORTE = reporte.CODREPORTE,
                    USUARIOIP = this.Motor.Certificado.UsuarioIP,
                    FECHA = DateTime.Now,
                };

                return new PeticionReporte_M
                {
                    Peticion = peticion,
                    Reporte = reporte
                };
            }
        }

        /// <summary>
        /// Unlike SeleccionarResultadoBono, this method throws instead of returning null when no
        /// result is configured.
        /// </summary>
        public BonoResultado_MPE ObtenerBonoResultado(decimal codPrestacionResultado)
        {
            BonoResultado_MPE bonoResultado = this._bonoRespuestaBD.SeleccionarResultadoBono(codPrestacionResultado);

            if (bonoResultado == null)
                throw new ApplicationException("No se ha configurado un reporte asociado al resultado seleccionado");

            return bonoResultado;
        }

        /// <summary>
        /// Returns the stored response as is, null when none exists, without the checks done in
        /// SeleccionarParaEditar.
        /// </summary>
        public BonoRespuesta_MPE SeleccionarBonoRespuesta(decimal codPrestacion) 
        {
            BonoRespuesta_MPE bonoRespuesta = this._bonoRespuestaBD.SeleccionarBonoRespuesta(codPrestacion);
            return bonoRespuesta;
        }

        /// <summary>
        /// Returns whatever the data layer gives, including null; callers that need a configured
        /// result should use ObtenerBonoResultado.
        /// </summary>
        public BonoResultado_MPE SeleccionarResultadoBono(decimal codPrestacionResultado)
        {
            BonoResultado_MPE bonoResultado = this._bonoRespuestaBD.SeleccionarResultadoBono(codPrestacionResultado);

            return bonoResultado;
        }
    }
}
