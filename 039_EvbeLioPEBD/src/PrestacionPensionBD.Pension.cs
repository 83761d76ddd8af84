using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using FendaNo.Modelo.PE;
using PensionMesada_MPE = EvbeLio.PE.Modelo.PensionMesada_MPE;
using PensionSilencioAdmin_MPE = EvbeLio.PE.Modelo.PensionSilencioAdmin_MPE;
using PensionSustitucion_MPE = EvbeLio.PE.Modelo.PensionSustitucion_MPE;
using SubTipoXTipoPension_MPE = EvbeLio.PE.Modelo.SubTipoXTipoPension_MPE;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Consultas y actualizaciones de la prestación de pensión que llama PrestacionPensionPrc (037),
    /// escritas como las de PrestacionOTBD y BonoPensionalBD sobre el mismo contexto.
    /// </summary>
    public partial class PrestacionPensionBD
    {
        #region PensionSilencioAdmin
        public PensionSilencioAdmin_MPE SeleccionarPensionSilencioAdmin(decimal codPrestacion)
        {
            return _contexto.PensionSilencioAdmin_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Crea el registro la primera vez; si ya existe, cambia la petición y limpia el archivo anterior.
        /// </summary>
        public void ActualizarPensionSilencioAdmin(decimal codPrestacion, decimal codPeticion)
        {
            var registro = _contexto.PensionSilencioAdmin_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (registro == null)
            {
                registro = new PensionSilencioAdmin_MPE()
                {
                    CODPRESTACION = codPrestacion,
                    CODPETICION = codPeticion
                };
                _contexto.PensionSilencioAdmin_MPE.Add(registro);
            }
            else
            {
                registro.CODPETICION = codPeticion;
                registro.NOMBREARCHIVO = null;
                registro.RUTAARCHIVO = null;
            }
            _contexto.SaveChanges();
        }

        public void ActualizarPensionSilencioAdmin(decimal codPrestacion, string nombreArchivo, string rutaArchivo)
        {
            var registro = _contexto.PensionSilencioAdmin_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (registro != null)
            {
                registro.NOMBREARCHIVO = nombreArchivo;
                registro.RUTAARCHIVO = rutaArchivo;
                _contexto.SaveChanges();
            }
        }
        #endregion

        #region Cuotas partes
        public void GuardarDocumentoCuotaParte(CuotasPartesPension_MPE registro)
        {
            var entidad = ObtenerCuotasPartesPension(registro.CODFONDO, registro.CODPRESTACION);
            entidad.SOPORTENOMBRE = registro.SOPORTENOMBRE;
            entidad.SOPORTENOMBREORIGINAL = registro.SOPORTENOMBREORIGINAL;
            entidad.SOPORTERUTA = registro.SOPORTERUTA;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Cuotas partes en estado 1 (En Consulta), las que el silencio administrativo revisa.
        /// </summary>
        public List<CuotasPartesPension_MPE> CargarCuotaParteEnConsultaLista()
        {
            return _contexto.CuotasPartesPension_MPE.Where(x => x.ESTADO == 1m).ToList();
        }

        public void ActualizarEstadoCuotaParte(decimal codPrestacion, decimal codFondo, decimal estado)
        {
            var entidad = ObtenerCuotasPartesPension(codFondo, codPrestacion);
            if (entidad != null)
            {
                entidad.ESTADO = estado;
                _contexto.SaveChanges();
            }
        }
        #endregion

        #region PrestacionPension
        public void ActualizarFechaPrescripcion(decimal codPrestacion, DateTime? fechaPrescripcion)
        {
            var modeloDB = _contexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (modeloDB != null)
            {
                modeloDB.FECHAPRESCRIPCION = fechaPrescripcion;
                _contexto.SaveChanges();
            }
        }

        public void GuardarDiasTotal(decimal codPrestacion, decimal dias)
        {
            var modelo = _contexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            modelo.DIASCOTIZADOSTOTAL = dias;
            _contexto.SaveChanges();
        }

        public void ActualizarHistoriaFondoPrivado(decimal codPensionFondoPrivado, decimal salario)
        {
            var registro = _contexto.PensionFondoPrivado_MPE.FirstOrDefault(x => x.CODPENSIONFONDOPRIVADO == codPensionFondoPrivado);
            if (registro != null)
            {
                registro.SALARIO = salario;
                _contexto.SaveChanges();
            }
        }

        public SubTipoXTipoPension_MPE ObtenerSubTipoXTipoPension(decimal codTipoPension, decimal codTipoPensionPensionado)
        {
            return _contexto.SubTipoXTipoPension_MPE
                .FirstOrDefault(x => x.CODTIPOPENSION == codTipoPension && x.CODPENSIONTIPOPENSIONADO == codTipoPensionPensionado);
        }

        public EstadoPrestacionPension_MPE SeleccionarEstadoPrestacion(decimal codEstadoPrestacion)
        {
            return _contexto.EstadoPrestacionPension_MPE.FirstOrDefault(x => x.CODESTADOPRESTACIONPENSION == codEstadoPrestacion);
        }
        #endregion

        #region Sustitución y mesada de herederos
        /// <summary>
        /// Sustituciones pensionales de las prestaciones del empleado que no vienen de OT.
        /// </summary>
        public List<PensionSustitucion_MPE> ObtenerPensionSustitucion(decimal codEmpleado)
        {
            return (from ps in _contexto.PensionSustitucion_MPE
                    join pe in _contexto.Prestacion_MPE on ps.CODPRESTACION equals pe.CODPRESTACION
                    where pe.CODEMPLEADO == codEmpleado && (ps.ORIGEN == null || ps.ORIGEN != "OT")
                    select ps).ToList();
        }

        /// <summary>
        /// Sustituciones pensionales de las prestaciones del empleado con origen OT.
        /// </summary>
        public List<PensionSustitucion_MPE> ObtenerPensionSustitucionOT(decimal codEmpleado)
        {
            return (from ps in _contexto.PensionSustitucion_MPE
                    join pe in _contexto.Prestacion_MPE on ps.CODPRESTACION equals pe.CODPRESTACION
                    where pe.CODEMPLEADO == codEmpleado && ps.ORIGEN == "OT"
                    select ps).ToList();
        }

        public List<PensionMesada_MPE> ObtenerPensionMesada(decimal codEmpleado)
        {
            return (from pm in _contexto.PensionMesada_MPE
                    join pe in _contexto.Prestacion_MPE on pm.CODPRESTACION equals pe.CODPRESTACION
                    where pe.CODEMPLEADO == codEmpleado
                    select pm).ToList();
        }
        #endregion

        #region Notificación del acto
        /// <summary>
        /// La notificación empieza en estado 1, con fecha de creación y de notificación de ahora.
        /// </summary>
        public void InsertarNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            var insert = new ActoNotifPension_MPE
            {
                CODPRESTACION = codPrestacion,
                CODPENSIONACTO = codActo,
                CODACTONOTIFESTADO = decimal.One,
                FECHACREACION = DateTime.Now,
                FECHANOTIFICACION = DateTime.Now
            };

            _contexto.ActoNotifPension_MPE.Add(insert);
            _contexto.SaveChanges();
        }

        public ActoNotifPension_MPE ObtenerNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            return _contexto.ActoNotifPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODPENSIONACTO == codActo);
        }

        /// <summary>
        /// Pensiones en ese estado cuya notificación del acto está en ese estado de notificación, con su entidad.
        /// </summary>
        public List<EvbeLio.PE.Modelo.ValidarSolicitudPension_M> SeleccionarPensionesXNotificacion(decimal codEstadoPrestacion, decimal codEstadoNotificacion)
        {
            return (from pp in _contexto.PrestacionPension_MPE
                    join pe in _contexto.Prestacion_MPE on pp.CODPRESTACION equals pe.CODPRESTACION
                    join an in _contexto.ActoNotifPension_MPE on pp.CODPRESTACION equals an.CODPRESTACION
                    where pp.CODESTADOPRESTACIONPENSION == codEstadoPrestacion && an.CODACTONOTIFESTADO == codEstadoNotificacion
                    select new EvbeLio.PE.Modelo.ValidarSolicitudPension_M
                    {
                        PrestacionPension = pp,
                        ActoNotficacion = an,
                        CodEntidad = pe.CODENTIDAD
                    }).ToList();
        }
        /// <summary>
        /// Notificación del acto de la pensión con su estado, el archivo de la petición y el del edicto; un modelo vacío si no hay.
        /// </summary>
        public ActoNotif_M CargarNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            var datos = (from notificacion in _contexto.ActoNotifPension_MPE
                         join estado in _contexto.ActoNotifEstado_MPE on notificacion.CODACTONOTIFESTADO equals estado.CODACTONOTIFESTADO
                         where notificacion.CODPRESTACION == codPrestacion && notificacion.CODPENSIONACTO == codActo
                         select new ActoNotif_M
                         {
                             CodPrestacion = notificacion.CODPRESTACION,
                             CodActo = notificacion.CODPENSIONACTO,
                             CodActoNotifEstado = notificacion.CODACTONOTIFESTADO,
                             ActoNotifEstado = estado.ACTONOTIFESTADO,
                             FechaCreacion = notificacion.FECHACREACION,
                             FechaNotificacion = notificacion.FECHANOTIFICACION,
                             ActivarEdicto = notificacion.ACTIVAREDICTO,
                             FechaFijacion = notificacion.FECHAFIJACION,
                             FechaDesfijacion = notificacion.FECHADESFIJACION,
                             CodPeticion = notificacion.CODPETICION,
                             EdictoOriginal = notificacion.EDICTOORIGINAL,
                             EdictoArchivo = notificacion.EDICTOARCHIVO,
                             EdictoRuta = notificacion.EDICTORUTA
                         }).FirstOrDefault();

            if (datos == null) return new ActoNotif_M();

            using (var reporteBD = new ReporteBD(Motor))
            {
                if (datos.CodPeticion.HasValue)
                {
                    var archivo = reporteBD.SeleccionarPeticionArchivo(datos.CodPeticion.Value);
                    datos.ArchivoPeticion.CodPeticion = archivo.CODPETICION;
                    datos.ArchivoPeticion.Peticion = archivo.NOMBREARCHIVOCORTO;
                    datos.ArchivoPeticion.Estado = archivo.ESTADO;
                    datos.ArchivoPeticion.Archivo = archivo.ARCHIVO;
                    datos.ArchivoPeticion.ArchivoByte = archivo.ARCHIVOBYTE;
                }
            }

            datos.ArchivoEdicto.CodPrestacion = datos.CodPrestacion;
            datos.ArchivoEdicto.CodActo = datos.CodActo;
            datos.ArchivoEdicto.PrestacionCarpeta = PrestacionCarpetaEnum.Pension.Nombre;

            if (!string.IsNullOrWhiteSpace(datos.EdictoRuta))
            {
                datos.ArchivoEdicto.NombreOriginal = string.IsNullOrWhiteSpace(datos.EdictoOriginal) ? string.Empty : datos.EdictoOriginal;
                datos.ArchivoEdicto.NombreArchivo = string.IsNullOrWhiteSpace(datos.EdictoArchivo) ? string.Empty : datos.EdictoArchivo;
                datos.ArchivoEdicto.Ruta = datos.EdictoRuta;
                datos.ArchivoEdicto.Existe = "S";
            }

            return datos;
        }
        #endregion

        /// <summary>
        /// Fecha de afiliación del empleado al fondo en esa vinculación; null si no tiene.
        /// </summary>
        public DateTime? FechaAfiliacionFondo(decimal codEntidad, decimal codEmpleado, decimal numVinculacion)
        {
            var fondo = _contexto.AfiliacionFondo_MFM
                .Where(x => x.CODENTIDAD == codEntidad
                            && x.CODEMPLEADO == codEmpleado
                            && x.NUMVINCULACION == numVinculacion).FirstOrDefault();
            if (fondo != null) return fondo.FECHAAFILIACION;
            else return default;
        }

        /// <summary>
        /// Observaciones de las reversiones de nómina de la prestación, marcando las que tienen documento.
        /// </summary>
        public List<EvbeLio.PE.Modelo.ObservacionReversarNomina> CargarListaObservacionPrestacion(decimal codPrestacion)
        {
            return _contexto.ReversarNomina_MPP.Where(r => r.CODPRESTACION == codPrestacion).OrderBy(r => r.CODREVERSONOMINA)
                .Select(r => new { r.CODREVERSONOMINA, r.OBSERVACION, DOCUMENTO = _contexto.ReversarNominaDoc_MPP.Any(d => d.CODREVERSONOMINA == r.CODREVERSONOMINA) }).ToList()
                .Select(r => new EvbeLio.PE.Modelo.ObservacionReversarNomina { CODREVERSONOMINA = r.CODREVERSONOMINA, CODPRESTACION = codPrestacion, OBSERVACION = r.OBSERVACION, DOCUMENTO = r.DOCUMENTO }).ToList();
        }
        /// <summary>
        /// Solicitudes de pensión de la entidad del certificado para la gestión: del sustanciador actual si validarUsuario,
        /// en los estados válidos (todos si la lista está vacía) y con los filtros dados; las de tutela primero, luego por fecha.
        /// </summary>
        public List<FendaNo.Modelo.PE.FiltroPensionItem> CargarFiltroGestionPension(FiltroPensionViewModel filtro, bool validarUsuario, List<decimal> estadosValidos)
        {
            decimal codEntidad = Convert.ToDecimal(Motor.Certificado.Entidad);
            var detalle = _contexto.PrestacionPension_VPE
                .Join(_contexto.Prestacion_MPE, ce => ce.CODPRESTACION, p => p.CODPRESTACION, (ce, p) => new { ce, p })
                .Where(x => x.p.CODENTIDAD == codEntidad)
                .Select(x => x.ce);

            if (filtro.CodSolicitante.HasValue)
                detalle = detalle.Where(x => (decimal?)x.CODSOLICITANTE == filtro.CodSolicitante);

            if (validarUsuario)
            {
                string usuario = Motor.Certificado.Usuario;
                detalle = detalle.Where(x => x.USUARIOSUSTANCIACION == usuario);
            }

            if (estadosValidos.Any())
                detalle = detalle.Where(x => estadosValidos.Contains(x.CODESTADOPRESTACIONPENSION));

            if (filtro.FechaIniSolicitud.HasValue)
            {
                if (!filtro.FechaFinSolicitud.HasValue)
                    filtro.FechaFinSolicitud = new DateTime(DateTime.Now.Year + 1, 12, 31);

                detalle = detalle.Where(x => x.FECHASOLICITUD >= filtro.FechaIniSolicitud && x.FECHASOLICITUD <= filtro.FechaFinSolicitud);
            }

            if (filtro.CodEstadoSolicitud.HasValue)
                detalle = detalle.Where(x => (decimal?)x.CODESTADOPRESTACIONPENSION == filtro.CodEstadoSolicitud);

            if (filtro.CodTipoSolicitante.HasValue)
                detalle = detalle.Where(x => x.CODTIPOSOLICITANTE == filtro.CodTipoSolicitante);

            if (filtro.CodTipoPension.HasValue)
                detalle = detalle.Where(x => (decimal?)x.CODTIPOPENSION == filtro.CodTipoPension);

            return detalle.ToList()
                .Where(x => x.FECHASOLICITUD != null)
                .OrderBy(x => x.ORDENTUTELA).ThenBy(x => x.FECHASOLICITUD)
                .Select(p => new FendaNo.Modelo.PE.FiltroPensionItem
                {
                    CodPrestacion = p.CODPRESTACION,
                    CodEmpleado = p.CODEMPLEADO,
                    CodEstadoPrestacionPension = p.CODESTADOPRESTACIONPENSION,
                    CodTipoTramitePension = p.CODTIPOTRAMITEPENSION,
                    Estado = p.ESTADOPRESTACIONPENSION,
                    TipoTramite = p.ORDENTUTELA == 1 ? "Trámite por Tutela" : p.TIPOTRAMITEPENSION,
                    TipoPrestacion = p.TIPOPENSION,
                    SubTipoPension = p.SUBTIPOPENSION,
                    CodSolicitante = p.CODSOLICITANTE,
                    TipoSolicitante = p.TIPOSOLICITANTE,
                    Solicitante = p.SOLICITANTE,
                    FechaSolicitud = p.FECHASOLICITUD,
                    FechaRespuesta = p.FECHARADICADO,
                    NumeroRadicado = p.NUMERORADICADO,
                    SemanasCotizadas = p.SEMANASCOTIZADAS,
                    Usuario = p.USUARIOSUSTANCIACION,
                    CodCertificacion = p.CODCERTIFICACION ?? 0,
                    Terminos = p.TERMINOS,
                    OrdenTramite = p.ORDENGESTION,
                    EstadoNotificacion = p.ESTADONOTIFICACION,
                    ActoFlujo = p.ACTOFLUJO
                }).ToList();
        }
        /// <summary>
        /// Solicitudes de pensión para el reparto, con el sustanciador (asignación 2) y el validador de documentos
        /// (asignación 1) y si cada uno está inactivo. ListaEstadoReparto limita los estados cuando trae alguno distinto de 0.
        /// </summary>
        public List<EvbeLio.PE.Modelo.PEFiltroRepartoItem> CargarFiltroReparto(EvbeLio.PE.Modelo.PEFiltroReparto filtro)
        {
            var parametros = new List<object>();
            string consulta = @"
SELECT PP.CODPRESTACION CodPrestacion
, PA2.USUARIO UsuarioAsignado
, PA1.USUARIO UsuarioValDoc
, E.CODEMPLEADO CodEmpleado
, E.NOMBRE1 Nombre
, E.NOMBRE2 Nombre2
, E.APELLIDO1 Apellido
, E.APELLIDO2 Apellido2
, PP.CODTIPOSOLICITANTE CodTipoSolicitante
, PP.CODSOLICITANTE CodSolicitante
, PP.SOLICITANTE Solicitante
, PP.CODTIPOPENSION CodTipoPrestacion
, TP.TIPOPENSION TipoPrestacion
, PP.CODTIPOTRAMITEPENSION CodTipoTramite
, TT.TIPOTRAMITEPENSION TipoTramite
, PP.CODESTADOPRESTACIONPENSION CodEstadoPrestacion
, EP.ESTADOPRESTACIONPENSION EstadoPrestacion
, PP.FECHAESTADO FechaEstado
, U2.INACTIVO UsuarioAsignadoInactivo
, U1.INACTIVO UsuarioValDocInactivo
FROM PRESTACIONPENSION_TPE PP
INNER JOIN PRESTACION_TPE P ON P.CODPRESTACION = PP.CODPRESTACION
INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = P.CODEMPLEADO
INNER JOIN TIPOPENSION_TPE TP ON TP.CODTIPOPENSION = PP.CODTIPOPENSION
INNER JOIN TIPOTRAMITEPENSION_TPE TT ON TT.CODTIPOTRAMITEPENSION = PP.CODTIPOTRAMITEPENSION
INNER JOIN ESTADOPRESTACIONPENSION_TPE EP ON EP.CODESTADOPRESTACIONPENSION = PP.CODESTADOPRESTACIONPENSION
LEFT JOIN PENSIONASIGNACIONDET_TPE PA1 ON PA1.CODPRESTACION = PP.CODPRESTACION AND PA1.CODPENSIONASIGNACION = 1
LEFT JOIN PENSIONASIGNACIONDET_TPE PA2 ON PA2.CODPRESTACION = PP.CODPRESTACION AND PA2.CODPENSIONASIGNACION = 2
LEFT JOIN USUARIO_TH U1 ON U1.USUARIO = PA1.USUARIO
LEFT JOIN USUARIO_TH U2 ON U2.USUARIO = PA2.USUARIO
WHERE 1 = 1";

            if (filtro.CodEmpleado.HasValue)
                consulta += " AND E.CODEMPLEADO = " + Motor.CrearParamEF(parametros, filtro.CodEmpleado.Value);
            if (!string.IsNullOrWhiteSpace(filtro.UsuarioAsignado))
                consulta += " AND (PA2.USUARIO = " + Motor.CrearParamEF(parametros, filtro.UsuarioAsignado) + " OR PA1.USUARIO = " + Motor.CrearParamEF(parametros, filtro.UsuarioAsignado) + ")";
            if (filtro.CodTipoPrestacion.HasValue)
                consulta += " AND PP.CODTIPOPENSION = " + Motor.CrearParamEF(parametros, filtro.CodTipoPrestacion.Value);
            if (filtro.CodTipoTramite.HasValue)
                consulta += " AND PP.CODTIPOTRAMITEPENSION = " + Motor.CrearParamEF(parametros, filtro.CodTipoTramite.Value);
            if (filtro.CodEstadoPrestacion.HasValue)
                consulta += " AND PP.CODESTADOPRESTACIONPENSION = " + Motor.CrearParamEF(parametros, filtro.CodEstadoPrestacion.Value);
            if (filtro.CodTipoSolicitante.HasValue)
                consulta += " AND PP.CODTIPOSOLICITANTE = " + Motor.CrearParamEF(parametros, filtro.CodTipoSolicitante.Value);
            if (filtro.ListaEstadoReparto != null && filtro.ListaEstadoReparto.Any(x => x != 0))
                consulta += " AND PP.CODESTADOPRESTACIONPENSION IN (" + string.Join(",", filtro.ListaEstadoReparto.Select(x => Motor.CrearParamEF(parametros, x))) + ")";

            consulta += " ORDER BY PP.FECHASOLICITUD";
            return _contexto.Database.SqlQuery<EvbeLio.PE.Modelo.PEFiltroRepartoItem>(consulta, parametros.ToArray()).ToList();
        }
    }
}
