using LinqKit;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Pensionado;
using AuxilioSolicitanteExterno_MPE = EvbeLio.PE.Modelo.AuxilioSolicitanteExterno_MPE;
using Vinculacion_MPP = EvbeLio.PP.Modelo.Vinculacion_MPP;

namespace EvbeLio.PE.BD
{
    public partial class AuxiliosBD : BaseBD
    {
        /// <summary>
        /// Consulta la información de la vinculación mediante el codPrestacion
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public Vinculacion_MPP SeleccionarVinculacion(decimal codPrestacion)
        {
            // The request is looked up first because employment records are keyed by employee, not
            // by request.
            decimal codEmpleado = _contexto.Prestacion_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion).CODEMPLEADO;
            // Only retirements with a date and confirmed as "S" count, newest retirement date
            // first, so the latest confirmed exit is returned. The result is null when the
            // employee has none.
            List<Vinculacion_MPP> lstVinculacion = _contexto.Vinculacion_MPP.Where(x => x.CODEMPLEADO == codEmpleado && x.RETIROFECHA != default(DateTime?) && x.RETIROCONFIRMADO == 'S').OrderByDescending(x => x.RETIROFECHA).ToList();
            return lstVinculacion.FirstOrDefault();
        }

        /// <summary>
        /// Obtiene la información del solicitante externo
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public AuxilioSolicitanteExterno_MPE SeleccionarSolicitanteExterno(decimal codPrestacion)
        {
            return _contexto.AuxilioSolicitanteExterno_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Obtiene la información del apoderado de la prestación.
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public AuxilioApoderado_MPE SeleccionarAuxilioApoderado(decimal codPrestacion)
        {
            return _contexto.AuxilioApoderado_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Buscar datos del Tipo de Documento asociado por código
        /// </summary>
        /// <param name="codTipoDocumento"></param>
        /// <returns></returns>
        public TipoDocumento_MPP SeleccionarTipoDocumento(decimal codTipoDocumento)
        {
            return _contexto.TipoDocumento_MPP.FirstOrDefault(x => x.CODTIPODOCUMENTO == codTipoDocumento);
        }

        /// <summary>
        /// Valida si el registro de solicitadnte externo existe
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public bool ExisteSolicitanteExterno(decimal codPrestacion)
        {
            // Any is translated into an existence check, so the applicant row is not loaded.
            return _contexto.AuxilioSolicitanteExterno_MPE.Any(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Valida si el registro de apoderado existe
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public bool ExisteApoderado(decimal codPrestacion)
        {
            return _contexto.AuxilioApoderado_MPE.Any(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Obtiene la información del solicitante externo
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public AuxilioSolicitanteExterno_MPE SeleccionarAuxilioSolicitanteExterno(decimal codPrestacion)
        {
            return _contexto.AuxilioSolicitanteExterno_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Consulta en la base de datos los tiempos configurados por estado de la prestacion de auxilios
        /// </summary>
        /// <param name="codEstadoPrestacion"></param>
        /// <returns></returns>
        public List<PrestacionTiempoAuxilio_MPE> SeleccionarTiemposConfig(decimal codEstadoPrestacion)
        {
            // Returns an empty list, not null, when the state has no configured times.
            return _contexto.PrestacionTiempoAuxilio_MPE.Where(x => x.CODESTADOPRESTACION == codEstadoPrestacion).ToList();
        }

        /// <summary>
        /// Obtiene la entidad Prestacion_MPE por código
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public Prestacion_MPE SeleccionarPrestacion(decimal codPrestacion)
        {
            return _contexto.Prestacion_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Obtiene el registro de vinculación de la causa de retiro
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public Vinculacion_MPP TupleVinculacionCausaRetiro(decimal codEmpleado)
        {
            // Unlike SeleccionarVinculacion, this has no retirement filter. It takes the record
            // with the latest company entry date, so a still-active record can be returned. The
            // result is null when the employee has no records.
            Vinculacion_MPP oVinculacion = _contexto.Vinculacion_MPP.Where(x => x.CODEMPLEADO == codEmpleado).OrderByDescending(x => x.FECHAINGRESOEMPRESA).FirstOrDefault();
            return oVinculacion;
        }

        /// <summary>
        /// Obtiene el nombre del empleado
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public string ObtenerNombreEmpleado(decimal codEmpleado)
        {
            Empleado_MPP oEmpleado = _contexto.Empleado_MPP.Where(x => x.CODEMPLEADO == codEmpleado).FirstOrDefault();
            // A blank middle name leaves a double space, which Replace collapses. For example,
            // "Ana" + " " + "" + " " + "Ruiz" + " " + "Gil" becomes "Ana  Ruiz Gil", then "Ana
            // Ruiz Gil". Trim drops the trailing space when the second surname is empty.
            return (oEmpleado.NOMBRE1 + " " + oEmpleado.NOMBRE2 + " " + oEmpleado.APELLIDO1 + " " + oEmpleado.APELLIDO2).Trim().Replace("  ", " ");
        }

        /// <summary>
        /// Obtiene la entidad Empleado por código
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public Empleado_MPP DatosEmpleado(decimal codEmpleado)
        {
            return _contexto.Empleado_MPP.Where(x => x.CODEMPLEADO == codEmpleado).FirstOrDefault();
        }

        /// <summary>
        /// Obtiene los campos CODPRESTACION y CODTIPODOCUMENTOPRE del documento asociado a la prestación, esta consulta
        /// se esta usando para validar el documento base adjunto a la solicitud.
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codTipoDocumento"></param>
        /// <returns></returns>
        public AuxilioDocumentoBase CargarObservacionesBase(decimal codPrestacion, decimal codTipoDocumento)
        {
            // Only the request code and document type are projected, so the document row itself is
            // never loaded. The query checks that a base document of this type is attached to the
            // request.
            IQueryable<AuxilioDocumentoBase> consulta = from p in _contexto.PrestacionDocAuxilio_MPE
                                                        where p.CODPRESTACION == codPrestacion && p.CODTIPODOCUMENTOPRE == codTipoDocumento
                                                        select new AuxilioDocumentoBase()
                                                        {
                                                            CodPrestacion = p.CODPRESTACION,
                                                            CodTipoDocumento = p.CODTIPODOCUMENTOPRE
                                                        };
            // Returns null when the request has no document of the given type.
            return consulta.FirstOrDefault();
        }
    }
}
