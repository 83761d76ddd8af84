/*
 * Creates, reads, updates and deletes Concepto_MCL rows, and checks whether codes referenced by a
 * concept exist among terceros, novelty units, validation rules and domains. Every method works
 * through one PEParticularContexto, built from the connection string given to the constructor and
 * kept for the instance's lifetime. Entities tracked by one call therefore stay tracked for later
 * calls on the same instance. Create, edit and delete each save at once. Rejected input is
 * reported as ApplicationException with a Spanish message.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using FendaNo.Modelo.Pensionado;
using FendaNo.Modelo.FM;
using System.Collections.Generic;
using FendaNo.BD.Contexto;

namespace FendaNo.BD.FM
{
    public class ConceptoBD : BaseBD
    {
        /// <summary>
        /// Built from the caller's connection string and motor.Settings, not taken from the Motor's
        /// shared contexts. This class never disposes it.
        /// </summary>
        private readonly PEParticularContexto _contexto;

        public ConceptoBD(Motor motor, string cadenaConexion) : base(motor)
        {
            _contexto = new PEParticularContexto(cadenaConexion, motor.Settings);
        }

        /// <summary>
        /// Carga los datos del filtro
        /// </summary>
        /// <param name="filtro">El filtro con los parametros para filtrar</param>
        /// <returns>Una tarea</returns>
        public async Task<List<ConceptoFiltroItem>> CargarFiltro(ConceptoFiltro filtro)
        {
            // Each blank filter field drops its condition. CodConcepto matches as a substring,
            // while TipoConcepto and Activo must be equal. For example, CodConcepto "01" with the
            // other two blank returns any concept whose code contains "01".
            var query = _contexto.Concepto_MCL.Where(c => (string.IsNullOrWhiteSpace(filtro.CodConcepto) ||
                                                         c.CODCONCEPTO.Contains(filtro.CodConcepto)) &&
                                                         (string.IsNullOrWhiteSpace(filtro.TipoConcepto) ||
                                                         c.TIPOCONCEPTO == filtro.TipoConcepto) &&
                                                         (string.IsNullOrWhiteSpace(filtro.Activo) || c.ACTIVO == filtro.Activo))
                                                         .Select(c => new ConceptoFiltroItem()
                                                         {
                                                             Concepto_MCL = c
                                                         });

            // At most 200 rows are returned. With no ordering, which 200 come back when more match
            // is left to the database.
            return await query.Take(200).ToListAsync();
        }

        /// <summary>
        /// Seleccionar un concepto
        /// </summary>
        /// <param name="codConcepto">El código del concepto a consultar</param>
        /// <returns>Una tarea</returns>
        public async Task<Concepto_MCL> SeleccionarAsync(string codConcepto)
        {
            // Returns null when no concept has this code. The row found stays tracked by the
            // shared context.
            var concepto = await _contexto.Concepto_MCL.FirstOrDefaultAsync(x => x.CODCONCEPTO == codConcepto);
            return concepto;
        }

        /// <summary>
        /// Crea un concepto
        /// </summary>
        /// <param name="concepto">El concepto</param>
        /// <returns>Una tarea</returns>
        public async Task<string> CrearConcepto(Concepto_MCL concepto)
        {
            // Valida que el codigo no sea vacio
            if (string.IsNullOrWhiteSpace(concepto.CODCONCEPTO))
            {
                // A null, empty or whitespace code is rejected before the database is queried.
                throw new System.ApplicationException("El código del concepto es requerido");
            }

            // Valida que el concepto no se encuentre registrado
            bool existeConcepto = await _contexto.Concepto_MCL.AnyAsync(x => x.CODCONCEPTO == concepto.CODCONCEPTO);
            // An exact code match stops the create before anything is added to the context.
            if(existeConcepto)
            {
                throw new System.ApplicationException("Ya existe un concepto con este código");
            }

            // Guardar el concepto
            await _contexto.Concepto_MCL.AddAsync(concepto);
            // AddAsync only marks the entity; the row is written here. The returned code is the
            // one the caller supplied.
            await _contexto.SaveChangesAsync();

            return concepto.CODCONCEPTO;
        }

        /// <summary>
        /// Editar un concepto
        /// </summary>
        /// <param name="concepto">El concepto</param>
        /// <returns>Una tarea</returns>
        public async Task EditarConcepto(Concepto_MCL concepto)
        {
            // The stored row is loaded and tracked, and the fields below are copied onto it. The
            // incoming object is never attached. CODCONCEPTO serves only as the lookup key and is
            // not changed.
            var conceptoActualizar = await _contexto.Concepto_MCL.FirstOrDefaultAsync(x => x.CODCONCEPTO == concepto.CODCONCEPTO);
            if (conceptoActualizar == null)
            {
                throw new System.ApplicationException("El concepto no existe");
            }

            // Every listed field is overwritten, with nulls included, so the caller must send the
            // whole record and not only the changed fields. Properties not listed keep their
            // stored values.
            conceptoActualizar.CONCEPTO = concepto.CONCEPTO;
            conceptoActualizar.TIPOCONCEPTO = concepto.TIPOCONCEPTO;
            conceptoActualizar.PRIORIDADDESCUENTO = concepto.PRIORIDADDESCUENTO;
            conceptoActualizar.ESNOVEDAD = concepto.ESNOVEDAD;
            conceptoActualizar.ESGRAVABLE = concepto.ESGRAVABLE;
            conceptoActualizar.ESDEDUCIBLERETENCION = concepto.ESDEDUCIBLERETENCION;
            conceptoActualizar.ACTIVO = concepto.ACTIVO;
            conceptoActualizar.TIPOTERCERO = concepto.TIPOTERCERO;
            conceptoActualizar.CODTERCERO = concepto.CODTERCERO;
            conceptoActualizar.CODFONDOTIPO = concepto.CODFONDOTIPO;
            conceptoActualizar.CODCONCEPTOBASE = concepto.CODCONCEPTOBASE;
            conceptoActualizar.OBSCONCEPTO = concepto.OBSCONCEPTO;
            conceptoActualizar.CODUNIDADNOVEDAD = concepto.CODUNIDADNOVEDAD;
            conceptoActualizar.CODREGLAVALIDACION = concepto.CODREGLAVALIDACION;
            conceptoActualizar.CODDOMINIO = concepto.CODDOMINIO;
            conceptoActualizar.FUNCIONNOVEDAD = concepto.FUNCIONNOVEDAD;
            conceptoActualizar.PUEDECAMBIARTIPO = concepto.PUEDECAMBIARTIPO;
            conceptoActualizar.AJUSTABLE = concepto.AJUSTABLE;
            conceptoActualizar.PROVISIONABLE = concepto.PROVISIONABLE;
            conceptoActualizar.ESNOVEDADPROPORCIONAL = concepto.ESNOVEDADPROPORCIONAL;
            conceptoActualizar.ESMULTINOVEDAD = concepto.ESMULTINOVEDAD;
            conceptoActualizar.METODOREDONDEO = concepto.METODOREDONDEO;
            conceptoActualizar.DECIMALESREDONDEO = concepto.DECIMALESREDONDEO;
            conceptoActualizar.TMPCONCEPTOREAJ = concepto.TMPCONCEPTOREAJ;
            conceptoActualizar.ESBENEFICIO = concepto.ESBENEFICIO;
            conceptoActualizar.DESCUENTOLIBRANZATIPO = concepto.DESCUENTOLIBRANZATIPO;
            conceptoActualizar.INTERVENIDO = concepto.INTERVENIDO;
            conceptoActualizar.CODTERCEROINTERVENCION = concepto.CODTERCEROINTERVENCION;
            conceptoActualizar.CODIGOPROCESO = concepto.CODIGOPROCESO;
            conceptoActualizar.ESPRESTACIONFOMAG = concepto.ESPRESTACIONFOMAG;
            conceptoActualizar.ESSALARIAL = concepto.ESSALARIAL;

            // Only the properties whose values differ from the tracked originals are written.
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Eliminar un concepto
        /// </summary>
        /// <param name="codConcepto">El código del concepto</param>
        /// <returns>Una tarea</returns>
        public async Task EliminarConceptoAsync(string codConcepto)
        {
            // A missing code throws instead of the delete silently doing nothing.
            var conceptoEliminar = await _contexto.Concepto_MCL.FirstOrDefaultAsync(x => x.CODCONCEPTO == codConcepto);
            if(conceptoEliminar == null)
            {
                throw new System.ApplicationException("El concepto no existe");
            }

            // Remove only marks the tracked row; the delete reaches the database at
            // SaveChangesAsync.
            _contexto.Concepto_MCL.Remove(conceptoEliminar);
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Comprueba si existe un tercero
        /// </summary>
        /// <param name="codTercero">El código del tercero</param>
        /// <returns>Una tarea</returns>
        public async Task<bool> ExisteTercero(decimal codTercero)
        {
            // True when any tercero has this code. The lookup key is decimal here, while the other
            // existence checks take string codes. No rows are loaded.
            var existeTercero = await _contexto.Terceros_MCL.AnyAsync(x => x.CODTERCERO == codTercero);
            return existeTercero;
        }

        /// <summary>
        /// Comprueba si existe una unidad de novedad
        /// </summary>
        /// <param name="codUnidadNovedad">El código de la unidad de novedad</param>
        /// <returns>Una tarea</returns>
        public async Task<bool> ExisteUnidadNovedad(string codUnidadNovedad)
        {
            // True when any novelty unit has exactly this code; no rows are loaded.
            var existeUnidadNovedad = await _contexto.UnidadNovedad_MCL.AnyAsync(x => x.CODUNIDADNOVEDAD == codUnidadNovedad);
            return existeUnidadNovedad;
        }

        /// <summary>
        /// Comprueba si existe una regla de validación
        /// </summary>
        /// <param name="codReglaValidacion">El código de la regla de validación</param>
        /// <returns>Una tarea</returns>
        public async Task<bool> ExisteReglaValidacion(string codReglaValidacion)
        {
            // True when any validation rule has exactly this code.
            var existeReglaValidacion = await _contexto.ReglaValidacion_MCL.AnyAsync(x => x.CODREGLAVALIDACION == codReglaValidacion);
            return existeReglaValidacion;
        }

        /// <summary>
        /// Comrpueba si existe un dominio
        /// </summary>
        /// <param name="codDominio">El código del dominio</param>
        /// <returns>Una tarea</returns>
        public async Task<bool> ExisteDominio(string codDominio)
        {
            // True when any domain has exactly this code.
            var existeDominio = await _contexto.Dominio_MCL.AnyAsync(x => x.CODDOMINIO == codDominio);
            return existeDominio;
        }
    }
}
