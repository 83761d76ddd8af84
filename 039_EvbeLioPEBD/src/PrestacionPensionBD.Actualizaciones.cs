/*
 * Data-access operations on pension benefit records, run through the shared _contexto. Most update
 * methods look up one entity by key with FirstOrDefault, overwrite a few columns and call
 * SaveChanges. When nothing matches, those methods return without saving. Each update commits on
 * its own, so calls need no particular order. The read methods return document identifiers for
 * given benefit codes and translate scheme codes in both directions through
 * TipoPensionHomologo_MPE.
 */
using LinqKit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.PP.Modelo;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionPensionBD : BaseBD
    {
        public void ActualizarNotificacionActo(ActoNotifPension_MPE modelo)
        {
            // The notification row is found by the pair of benefit code and act code, and the
            // first match is used.
            ActoNotifPension_MPE actoNotifPension = _contexto.ActoNotifPension_MPE.FirstOrDefault(x => x.CODPRESTACION == modelo.CODPRESTACION && x.CODPENSIONACTO == modelo.CODPENSIONACTO);

            // Every listed field is copied from modelo, so a null in modelo clears the stored
            // value rather than keeping it.
            actoNotifPension.CODACTONOTIFESTADO = modelo.CODACTONOTIFESTADO;
            actoNotifPension.FECHANOTIFICACION = modelo.FECHANOTIFICACION;
            actoNotifPension.ACTIVAREDICTO = modelo.ACTIVAREDICTO;
            actoNotifPension.FECHAFIJACION = modelo.FECHAFIJACION;
            actoNotifPension.FECHADESFIJACION = modelo.FECHADESFIJACION;
            actoNotifPension.FECHAHORAACEPTATERMINO = modelo.FECHAHORAACEPTATERMINO;
            actoNotifPension.CODPETICION = modelo.CODPETICION;
            actoNotifPension.EDICTOORIGINAL = modelo.EDICTOORIGINAL;
            actoNotifPension.EDICTOARCHIVO = modelo.EDICTOARCHIVO;
            actoNotifPension.EDICTORUTA = modelo.EDICTORUTA;

            // Commits the tracked changes to the notification row in one SaveChanges call.
            _contexto.SaveChanges();
        }

        public void ActualizarPrestacionPensionCuotaParte(decimal codPrestacion, string esCuotaParte)
        {
            PrestacionPension_MPE prestacion = _contexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

            // An unknown codPrestacion is ignored: nothing is changed or saved.
            if (prestacion != null)
            {
                prestacion.ESCUOTAPARTE = esCuotaParte;

                _contexto.SaveChanges();
            }
        }

        public void ActualizarUltimaInconsistencia(decimal codPensionBeneficiario, string ultimaInconsistencia)
        {
            PensionBeneficiario pensionBeneficiario = _contexto.PensionBeneficiario.FirstOrDefault(x => x.CODPENSIONBENEFICIARIO == codPensionBeneficiario);

            if (pensionBeneficiario != null)
            {
                // The text is stored exactly as passed, so null or empty replaces the previous
                // value.
                pensionBeneficiario.ULTIMAINCONSISTENCIA = ultimaInconsistencia;

                _contexto.SaveChanges();
            }
        }

        public void ActualizarNoTieneDerecho(decimal codPensionBeneficiario, string noTieneDerecho)
        {
            PensionBeneficiario pensionBeneficiario = _contexto.PensionBeneficiario.FirstOrDefault(x => x.CODPENSIONBENEFICIARIO == codPensionBeneficiario);

            if (pensionBeneficiario != null)
            {
                pensionBeneficiario.NOTIENEDERECHO = noTieneDerecho;
                // Whatever value noTieneDerecho carries, the payment percentage and suspension
                // flag are both cleared in the same save.
                pensionBeneficiario.PORCENTAJEPAGO = null;
                pensionBeneficiario.SUSPENDIDO = null;

                _contexto.SaveChanges();
            }
        }

        public void ActualizarFechaStatus(decimal codPrestacion, DateTime fechaStatus, DateTime? fechaEfectividad, DateTime? fechaPrescripcion)
        {
            PrestacionPension_MPE prestacion = _contexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

            if (prestacion != null)
            {
                prestacion.FECHASTATUS = fechaStatus;
                // The cut-off date always takes the same value as the status date.
                prestacion.FECHACORTE = fechaStatus;
                // Both dates are nullable, so passing null erases the stored effectivity or
                // prescription date.
                prestacion.FECHAEFECTIVIDAD = fechaEfectividad;
                prestacion.FECHAPRESCRIPCION = fechaPrescripcion;

                _contexto.SaveChanges();
            }
        }

        public void ActualizarReporteCoutaParte(decimal codPrestacion, string nombreArchivoOriginal, string nombreArchivo, string ruta)
        {
            PrestacionPension_MPE prestacion = _contexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

            if (prestacion != null)
            {
                // Stores the original file name, the stored file name and the path of the cuota
                // parte report together.
                prestacion.CPNOMARCHIVOORIGINAL = nombreArchivoOriginal;
                prestacion.CPNOMBREARCHIVO = nombreArchivo;
                prestacion.CPRUTA = ruta;

                _contexto.SaveChanges();
            }
        }

        public List<Tuple<string, string>> ObtenerCedulasPrestacion(string[] prestaciones)
        {
            // A null array throws instead of returning an empty list.
            if (prestaciones == null)
            {
                throw new ArgumentNullException("prestaciones");
            }

            // Codes are compared as text because prestaciones holds strings. The first ToList runs
            // the database query, and the tuples are then built in memory from the two projected
            // columns.
            var query = _contexto.PrestacionInfo_MPE
                .Where(x => prestaciones.Contains(x.CODPRESTACION.ToString()))
                .Select(x => new
                {
                    x.CODTIPODOCUMENTO,
                    x.NUMDOCUMENTO
                }).ToList()
                .Select(x => Tuple.Create(x.CODTIPODOCUMENTO.ToString(), x.NUMDOCUMENTO)).ToList();

            // Returns one tuple per matching row, with the document type as text and the document
            // number. Duplicate documents are kept.
            return query;
        }

        public void ActualizarTieneHijoConDiscapacidad(decimal codPrestacion, string tieneHijoConDiscapacidad)
        {
            PrestacionPension_MPE prestacion = _contexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

            if (prestacion != null)
            {
                prestacion.TIENEHIJOCONDISCAPACIDAD = tieneHijoConDiscapacidad;

                _contexto.SaveChanges();
            }
        }

        public List<decimal> ObtenerHomologoTipoPension(List<decimal> codigosTipoPension)
        {
            // Translates general scheme codes into pensioner scheme codes. Input codes without a
            // homolog yield nothing, so the result can be shorter than the input, and its order
            // follows the matched rows.
            List<decimal> codigosTipoPensionPadre = _contexto.TipoPensionHomologo_MPE
                .Where(x => codigosTipoPension.Contains(x.CODESQUEMAGENERAL))
                .Select(x => x.CODESQUEMAPENSIONADOS)
                .ToList();

            return codigosTipoPensionPadre;
        }

        public void ActualizarFechaEfectiva(decimal codPrestacion, DateTime fechaEfectividad)
        {
            PrestacionPension_MPE prestacion = _contexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

            if (prestacion != null)
            {
                // Only the effectivity date changes here. The status, cut-off and prescription
                // dates are left untouched.
                prestacion.FECHAEFECTIVIDAD = fechaEfectividad;

                _contexto.SaveChanges();
            }
        }

        public DateTime? ObtenerFechaEfectiva(decimal codPrestacion)
        {
            // Yields null both when no benefit matches and when its effectivity date is unset.
            DateTime? fecha = _contexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion)?.FECHAEFECTIVIDAD;
            return fecha;
        }

        public decimal ObtenerHomologoTipoPensionInversa(decimal tipoPrestacion)
        {
            // Does the reverse translation. With no match, FirstOrDefault returns 0, and with
            // several matches only the first general code is returned.
            decimal codigosTipoPensionPadre = _contexto.TipoPensionHomologo_MPE
                .Where(x => x.CODESQUEMAPENSIONADOS == tipoPrestacion)
                .Select(x => x.CODESQUEMAGENERAL)
                .FirstOrDefault();

            return codigosTipoPensionPadre;
        }
    }
}
