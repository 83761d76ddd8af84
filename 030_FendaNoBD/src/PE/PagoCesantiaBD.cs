/*
 * Stores and reads PagoCesantia_MCL payment records through the PE context taken from the Motor.
 * Single and per-employee lookups read the table directly. CargarFiltro joins each payment to its
 * person and to two TIPO_GENERICA_DATO rows to build display items, then narrows them by whichever
 * filter fields are set. Insertar takes the next code from ObtenerConsecutivoPagoCesantia and
 * stamps the audit fields with Motor.Usuario and the current time. Editar and Eliminar first
 * locate the row by CODPAGOCESANTIA, then save.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;


namespace FendaNo.BD.PE
{
    public class PagoCesantiaBD : BaseBD
    {
        private readonly PEContexto _contexto;

        public PagoCesantiaBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
        }

        /// <summary>
        /// Returns null when no row has that code.
        /// </summary>
        public async Task<PagoCesantia_MCL> SeleccionarPagoCesantiaAsync(decimal codPagoCesantia)
        {
            return await _contexto.PagoCesantia_MCL
                .FirstOrDefaultAsync(x => x.CODPAGOCESANTIA == codPagoCesantia);

        }

        /// <summary>
        /// Returns every row that matches both the employee and the value type, or an empty list
        /// when none do.
        /// </summary>
        public async Task<List<PagoCesantia_MCL>> SeleccionarPagoCesantiaLista(decimal codEmpleado, decimal codTipoValorCesantia)
        {
            return await _contexto.PagoCesantia_MCL
                .Where(x => x.CODEMPLEADO == codEmpleado && x.CODTIPOVALORCESANTIA == codTipoValorCesantia).ToListAsync();
        }

        public async Task<List<PagoCesantiaFiltroItem>> CargarFiltro(PagoCesantiaFiltro filtro)
        {
            // Inner joins drop any payment that lacks a matching PERSONA row or either
            // TIPO_GENERICA_DATO row. CODCRONOGRAMA is text, so it is matched against the type Id
            // converted to a string.
            IQueryable<PagoCesantiaFiltroItem> consulta = (from _MCL in _contexto.PagoCesantia_MCL
                                                           join _TGD in _contexto.TIPO_GENERICA_DATO on _MCL.CODCRONOGRAMA equals _TGD.Id.ToString()
                                                           join _PER in _contexto.PERSONA on _MCL.CODEMPLEADO equals _PER.COD_EMPLEADO
                                                           join _TGD1 in _contexto.TIPO_GENERICA_DATO on _MCL.CODTIPOVALORCESANTIA equals _TGD1.Id
                                                           select new PagoCesantiaFiltroItem
                                                           {
                                                               CODPAGOCESANTIA = _MCL.CODPAGOCESANTIA,
                                                               CODCRONOGRAMA = _MCL.CODCRONOGRAMA,
                                                               PERIODO = _MCL.PERIODO,
                                                               VALOR = _MCL.VALOR,
                                                               CODEMPLEADO = _MCL.CODEMPLEADO,
                                                               CODTIPOVALORCESANTIA = _MCL.CODTIPOVALORCESANTIA,
                                                               EMPLEADO = $"{_PER.PRIMER_NOMBRE} {_PER.SEGUNDO_NOMBRE} {_PER.PRIMER_APELLIDO} {_PER.SEGUNDO_APELLIDO}",
                                                               CRONOGRAMA = $"{_TGD.VALOR}-{_TGD.TEXTO2}",
                                                               TIPOVALORCESANTIA = $"{_TGD1.VALOR} ({_TGD1.TEXTO3})"
                                                           });

            // A zero or empty filter field means no restriction, and each set field adds another
            // Where, so all conditions must hold together. Nothing runs until ToListAsync at the
            // end.
            if (filtro.codPagoCesantia != 0)

                consulta = consulta.Where(o => o.CODPAGOCESANTIA == filtro.codPagoCesantia);

            if (filtro.codEmpleado != 0)
                consulta = consulta.Where(o => o.CODEMPLEADO == filtro.codEmpleado);

            if (filtro.codTipoValorCesantia != 0)
                consulta = consulta.Where(o => o.CODTIPOVALORCESANTIA == filtro.codTipoValorCesantia);

            // This is compared against the composed full name, so the filter must equal it
            // exactly, including the doubled space left by an empty name part.
            if (!string.IsNullOrEmpty(filtro.EMPLEADO))
                consulta = consulta.Where(o => o.EMPLEADO == filtro.EMPLEADO);

            if (!string.IsNullOrEmpty(filtro.CRONOGRAMA))
                consulta = consulta.Where(o => o.CRONOGRAMA == filtro.CRONOGRAMA);

            if (filtro.VALOR != 0)
                consulta = consulta.Where(o => o.VALOR == filtro.VALOR);

            return await consulta.ToListAsync();
        }

        public async Task Insertar(PagoCesantia_MCL pagoCesantia)
        {
            // The code is computed before Add, so the new row enters the context already numbered,
            // and the creation and modification stamps start identical.
            pagoCesantia.CODPAGOCESANTIA = await ObtenerConsecutivoPagoCesantia();
            pagoCesantia.USUARIOCREACION = Motor.Usuario;
            pagoCesantia.FECHACREACION = DateTime.Now;
            pagoCesantia.USUARIOMODIFICACION = Motor.Usuario;
            pagoCesantia.FECHAMODIFICACION = DateTime.Now;
            _contexto.PagoCesantia_MCL.Add(pagoCesantia);
            await _contexto.SaveChangesAsync();
        }

        public async Task Editar(PagoCesantia_MCL pagoCesantia)
        {
            // Only the listed fields are copied onto the tracked row. USUARIOCREACION,
            // FECHACREACION and the key keep their stored values, and SaveChangesAsync writes only
            // what changed.
            var registro = await _contexto.PagoCesantia_MCL.FirstOrDefaultAsync(x => x.CODPAGOCESANTIA == pagoCesantia.CODPAGOCESANTIA);
            registro.PERIODO = pagoCesantia.PERIODO;
            registro.NUMVINCULACION = pagoCesantia.NUMVINCULACION;
            registro.CODENTIDAD = pagoCesantia.CODENTIDAD;
            registro.CODTIPOVALORCESANTIA = pagoCesantia.CODTIPOVALORCESANTIA;
            registro.VALOR = pagoCesantia.VALOR;
            registro.CODEMPLEADO = pagoCesantia.CODEMPLEADO;
            registro.DTF = pagoCesantia.DTF;
            registro.FECHAREPORTE = pagoCesantia.FECHAREPORTE;
            registro.FECHAPAGOINTERES = pagoCesantia.FECHAPAGOINTERES;
            registro.CODESTADOPAGOCESANTIA = pagoCesantia.CODESTADOPAGOCESANTIA;
            registro.TIPOCUENTA = pagoCesantia.TIPOCUENTA;
            registro.CODBANCO = pagoCesantia.CODBANCO;
            registro.NUMCUENTA = pagoCesantia.NUMCUENTA;
            registro.CODCRONOGRAMA = pagoCesantia.CODCRONOGRAMA;
            registro.RESPUESTAPAGO = pagoCesantia.RESPUESTAPAGO;
            registro.OBSERVACIONES = pagoCesantia.OBSERVACIONES;
            registro.USUARIOMODIFICACION = Motor.Usuario;
            registro.FECHAMODIFICACION = DateTime.Now;
            await _contexto.SaveChangesAsync();

        }

        /// <summary>
        /// Takes the highest existing code plus one, so a max of 41 gives 42. On an empty table the
        /// Any check skips MaxAsync and the result is 1.
        /// </summary>
        public async Task<decimal> ObtenerConsecutivoPagoCesantia()
        {
            decimal consecutivo = 0;
            if (_contexto.PagoCesantia_MCL.Any())
            {
                consecutivo = await _contexto.PagoCesantia_MCL.MaxAsync(x => x.CODPAGOCESANTIA);
            }

            consecutivo++;

            return consecutivo;
        }

        public async Task Eliminar(decimal codPagoCesantia)
        {
            var item = await _contexto.PagoCesantia_MCL.FirstOrDefaultAsync(x => x.CODPAGOCESANTIA == codPagoCesantia);

            // A code with no matching row is ignored without error.
            if (item is null) return;

            _contexto.PagoCesantia_MCL.Remove(item);
            await _contexto.SaveChangesAsync();
        }
    }
}
