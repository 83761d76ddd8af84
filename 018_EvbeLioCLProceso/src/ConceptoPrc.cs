/*
 * Passes concept create, update, delete and query calls through to a ConceptoBD built on the same
 * Motor, which this object owns and releases in Dispose. Only Actualizar adds logic of its own:
 * after updating the concept row it pushes the Intervenido flag down to that concept's novelties.
 * CargarFiltro builds a separate ConceptoBD instead of using the field and returns the command
 * that one produces.
 */
using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System.Data;
using EvbeLio.CL.BD;

namespace EvbeLio.CL.Proceso
{
    public class ConceptoPrc : BasePrc
    {
        #region Atributos
        private ConceptoBD bdConcepto;
        #endregion

        #region Constructor
        public ConceptoPrc(Motor MotorBD)
            : base(MotorBD)
        {
            bdConcepto = new ConceptoBD(MotorBD);
        }

        /// <summary>
        /// The helper is disposed only when disposing is true, but the reference is cleared in both
        /// cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing) 
            {
                bdConcepto.Dispose();
            }

            bdConcepto = null;

            base.Dispose(disposing);
        }
        #endregion

        #region General
        /// <summary>
        /// Arguments go to ConceptoBD.Insertar in the same order. The two trailing string flags
        /// default to N when the caller omits them.
        /// </summary>
        public void Insertar(string CodConcepto, string Concepto, string TipoConcepto, decimal PrioridadDescuento, string EsNovedad, string EsGravable, string EsDeducibleRetencion,
            string Activo, object TipoTercero, object CodTercero, object CodFondoTipo, object CodConceptoBase, object ObsConcepto, object CodUnidadNovedad, object CodReglaValidacion,
             object CodDominio, object FuncionNovedad, string PuedeCambiarTipo, string Ajustable, string Provisionable, string EsNovedadProporcional, string EsMultiNovedad, decimal MetodoRedondeo,
            decimal DecimalEsRedondeo, string EsBeneficio, string DescuentoLibranzaTipo, object Intervenido, object CodTerceroIntervencion, object CodigoProceso, string EsPrestacionGALBEDEX = "N",string EsSalarial = "N")
        {
          bdConcepto.Insertar(CodConcepto, Concepto, TipoConcepto, PrioridadDescuento, EsNovedad, EsGravable, EsDeducibleRetencion, Activo, TipoTercero, CodTercero,
           CodFondoTipo, CodConceptoBase, ObsConcepto, CodUnidadNovedad, CodReglaValidacion, CodDominio, FuncionNovedad, PuedeCambiarTipo, Ajustable,
           Provisionable, EsNovedadProporcional, EsMultiNovedad, MetodoRedondeo,  DecimalEsRedondeo, EsBeneficio, DescuentoLibranzaTipo, Intervenido, CodTerceroIntervencion, CodigoProceso
            , EsPrestacionGALBEDEX, EsSalarial);
        }

        /// <summary>
        /// Same parameter list and defaults as Insertar. The concept row is updated first, and the
        /// novelty propagation below runs afterwards.
        /// </summary>
        public void Actualizar(string CodConcepto, string Concepto, string TipoConcepto, decimal PrioridadDescuento, string EsNovedad, string EsGravable, string EsDeducibleRetencion,
            string Activo, object TipoTercero, object CodTercero, object CodFondoTipo, object CodConceptoBase, object ObsConcepto, object CodUnidadNovedad, object CodReglaValidacion,
            object CodDominio, object FuncionNovedad, string PuedeCambiarTipo, string Ajustable, string Provisionable, string EsNovedadProporcional, string EsMultiNovedad, decimal MetodoRedondeo,
            decimal DecimalEsRedondeo, string EsBeneficio, string DescuentoLibranzaTipo, object Intervenido, object CodTerceroIntervencion, object CodigoProceso, string EsPrestacionGALBEDEX = "N", string EsSalarial = "N")
        {
            bdConcepto.Actualizar(CodConcepto, Concepto, TipoConcepto, PrioridadDescuento, EsNovedad, EsGravable, EsDeducibleRetencion, Activo, TipoTercero, CodTercero,
             CodFondoTipo, CodConceptoBase, ObsConcepto, CodUnidadNovedad, CodReglaValidacion, CodDominio, FuncionNovedad, PuedeCambiarTipo, Ajustable,
             Provisionable, EsNovedadProporcional, EsMultiNovedad, MetodoRedondeo, DecimalEsRedondeo, EsBeneficio, DescuentoLibranzaTipo, Intervenido, CodTerceroIntervencion, 
             CodigoProceso, EsPrestacionGALBEDEX, EsSalarial);

                // Propagation runs only when Intervenido is not DBNull.Value. A value of S sends
                // S, while any other string, or a null reference, sends N. A non-string value
                // makes the cast throw after the concept row has already been updated.
                if (Intervenido != DBNull.Value)
                        if ((string)Intervenido == "S")
                              bdConcepto.ActualizarNovedadesIntervenidas(CodConcepto, "S",CodigoProceso,CodTerceroIntervencion);
                        else
                              bdConcepto.ActualizarNovedadesIntervenidas(CodConcepto, "N", CodigoProceso, CodTerceroIntervencion);

        }
        
        /// <summary>
        /// Deletes by code through ConceptoBD, with no checks of its own.
        /// </summary>
        public void Borrar(string CodConcepto)
        {
            bdConcepto.Borrar(CodConcepto);
        }

        public decimal ExisteNovedadIntervenida(string CodConcepto)
        {
            // Returns the ConceptoBD result unchanged as a decimal.
            return bdConcepto.ExisteNovedadIntervenida(CodConcepto);
        }

        public IDbCommand CargarFiltro(object CodConcepto, object Concepto, object TipoConcepto)
        {
            // This local ConceptoBD hides the field of the same name and builds the filter command
            // from the three filter values exactly as given.
            ConceptoBD bdConcepto = new ConceptoBD(Motor);
            return bdConcepto.CargarFiltro(CodConcepto, Concepto, TipoConcepto);
        }

        #endregion
    }
}
