/*
 * Reads prestacion data with Entity Framework: lookups and the other-document list use the motor's
 * shared PE context, while manual factors come from a per-call context built from a
 * caller-supplied connection string.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.BD.PE
{
    public class PrestacionBD : BaseBD
    {
        /// <summary>
        /// Taken from the motor and never disposed here, so all calls on this instance share it.
        /// </summary>
        readonly PEContexto _contexto;
        public PrestacionBD(Motor motor) : base(motor)
        {
            this._contexto = motor.PEContexto;
        }

        public Prestacion_MPE SeleccionarPrestacion(decimal codPrestacion)
        {
            // Returns null when no row has that code.
            return _contexto.Prestacion_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        public List<PreOtroDocumentoItem_M> CargarPreOtroDocumentoLista(decimal codPrestacion)
        {
            // Inner join: documents whose type code has no type row are left out, and an unknown
            // prestacion gives an empty list.
            return (from p in _contexto.PreOtroDocumento_MPE
                    join t in _contexto.TipoPreOtroDocumento_MPE on p.CODTIPOPREOTRODOCUMENTO equals t.CODTIPOPREOTRODOCUMENTO
                    where p.CODPRESTACION == codPrestacion
                    select new PreOtroDocumentoItem_M
                    {
                        PreOtroDocumento = p,
                        TipoPreOtroDocumento = t.TIPOPREOTRODOCUMENTO
                    }).ToList();
        }

        public List<PrestacionFactorManualItem_M> CargarFactorManualLista(decimal codPrestacion, string cadenaConexion)
        {
            // Disposed at the end of the call; ToList runs the query first, as a deferred query
            // would hit a disposed context.
            using (var contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                // Inner joins drop factors lacking an operation-type or value-type row.
                return (from pf in contexto.PrestacionFactorManual_MPE
                        join to in contexto.FactorManualTipoOperacion_MPE on pf.CODFACTORMANUALTIPOOPERACION equals to.CODFACTORMANUALTIPOOPERACION
                        join tv in contexto.FactorManualTipoValor_MPE on pf.CODFACTORMANUALTIPOVALOR equals tv.CODFACTORMANUALTIPOVALOR
                        where pf.CODPRESTACION == codPrestacion
                        select new PrestacionFactorManualItem_M
                        {
                            CodPrestacion = pf.CODPRESTACION,
                            CodFactor = pf.CODFACTOR,
                            Valor = pf.VALOR,
                            TipoOperacion = to.FACTORMANUALTIPOOPERACION,
                            TipoValor = tv.FACTORMANUALTIPOVALOR,
                            Motivo = pf.MOTIVO
                        }).ToList();
            }
        }
    }
}
