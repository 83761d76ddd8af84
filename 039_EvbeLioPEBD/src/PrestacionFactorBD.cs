/*
 * Lists, reads, inserts, updates and deletes factor records through one PEPrestacionContexto owned
 * by the instance, and each write calls SaveChanges at once. CargarFiltro projects matches into
 * item models for listing, while Seleccionar returns the tracked entity itself. Actualizar and
 * Eliminar look the record up by code first and do nothing when it is absent.
 */
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.BD
{
    public class PrestacionFactorBD : BaseBD
    {
        PEPrestacionContexto _contexto;

        public PrestacionFactorBD(Motor motor) : base(motor)
        {
            _contexto = new PEPrestacionContexto(Motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _contexto.Dispose();
            }
            _contexto = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// A filter is skipped when it is null or empty. The code must match exactly, ignoring
        /// case, while the name only has to contain the text, ignoring case. For example, Factor
        /// "ab" matches "XABY", but CodFactor "ab" matches only "AB".
        /// </summary>
        public List<PrestacionFactorItem_M> CargarFiltro(PrestacionFactorFiltro_M modelo)
        {
            var retorno = _contexto.PrestacionFactor_MPE.Where(x =>
                (modelo.CodFactor == null || modelo.CodFactor == "" || x.CODFACTOR.ToUpper() == modelo.CodFactor.ToUpper()) 
                && (modelo.Factor == null || modelo.Factor == "" || x.FACTOR.ToUpper().Contains(modelo.Factor.ToUpper())))
                .Select(x => new PrestacionFactorItem_M
                {
                    CodFactor = x.CODFACTOR,
                    Factor = x.FACTOR
                }).ToList();
            return retorno;
        }

        /// <summary>
        /// There is no ToUpper here, unlike in CargarFiltro, so case handling is left to the
        /// database comparison.
        /// </summary>
        public PrestacionFactor_MPE Seleccionar(string codFactor)
        {
            var retorno = _contexto.PrestacionFactor_MPE.FirstOrDefault(x => x.CODFACTOR == codFactor);
            return retorno;
        }

        public void Insertar(PrestacionFactor_MPE modelo)
        {
            _contexto.PrestacionFactor_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Only FACTOR is copied onto the tracked record, so other values in modelo are ignored. An
        /// unknown code is skipped without error.
        /// </summary>
        public void Actualizar(PrestacionFactor_MPE modelo)
        {
            var registro = _contexto.PrestacionFactor_MPE.FirstOrDefault(x => x.CODFACTOR == modelo.CODFACTOR);
            if (registro != null)
            {
                registro.FACTOR = modelo.FACTOR;
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Deleting a code that does not exist does nothing and does not throw.
        /// </summary>
        public void Eliminar(string codFactor)
        {
            var registro = _contexto.PrestacionFactor_MPE
                .FirstOrDefault(x => x.CODFACTOR == codFactor);
            if (registro != null)
            {
                _contexto.PrestacionFactor_MPE.Remove(registro);
                _contexto.SaveChanges();
            }
        }
    }
}
