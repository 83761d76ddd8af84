/*
 * Business layer for history records of health program entities. Each read, save and delete goes
 * to one EntidadProgramaSaludHistoricoBD, created in the constructor from the same engine. The
 * list read rebuilds every row into a new view model, while the single read returns the data
 * layer's object unchanged. Saving maps the view model onto an EntidadProgramaSaludHistorico_MSS
 * record before passing it down. Dispose releases the data-layer object, and after that every
 * method fails.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;



using System.Threading.Tasks;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Proceso;
using EvbeLio.SS.BD;
using EvbeLio.SS.Modelo;

namespace EvbeLio.SS.Proceso
{
    /// <summary>
    /// Lógica de negocio de la clase EntidadProgramaSaludHistorico_MSS
    /// </summary>
    public class EntidadProgramaSaludHistoricoPrc : BasePrc
    {
        /// <summary>
        /// Shared by all methods. It is set once in the constructor and cleared in Dispose.
        /// </summary>
        private EntidadProgramaSaludHistoricoBD _entidadProgramaSaludHistoricoBD;
        #region Constructores y destructores

        public EntidadProgramaSaludHistoricoPrc(Motor motorBd) : base(motorBd)
        {
            _entidadProgramaSaludHistoricoBD = new EntidadProgramaSaludHistoricoBD(motorBd);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _entidadProgramaSaludHistoricoBD.Dispose();
            }

            // Nulled on both the disposing and the non-disposing path, so any later call here
            // throws a null reference exception.
            _entidadProgramaSaludHistoricoBD = null;
            base.Dispose(disposing);
        }

        #endregion
        public async Task<List<EntidadProgramaSaludHistoricoModelView>> ObtenerTodosPorEntidadSalud(decimal entidadSalud)
        {
            List<EntidadProgramaSaludHistoricoModelView> listaComplete =
                await _entidadProgramaSaludHistoricoBD.ObtenerTodosPorEntidadSalud(entidadSalud);
            // Copies each row field by field into a new view model, so callers get objects
            // separate from the data layer's list. Both the month name and CodMes are carried
            // over.
            var lista = listaComplete.Select(a => new EntidadProgramaSaludHistoricoModelView
            {
                CodEntidadProgramaSalud = a.CodEntidadProgramaSalud,
                FechaInsercion = a.FechaInsercion,
                SecuenciaHistorico = a.SecuenciaHistorico,
                Usuario = a.Usuario,
                SaldoRecobroIncapacidad = a.SaldoRecobroIncapacidad,
                SaldoRecobroLicencia = a.SaldoRecobroLicencia,
                SaldoAcumulado = a.SaldoAcumulado,
                Mes = a.Mes,
                CodMes= a.CodMes,
                Anio = a.Anio
            }).ToList();
            return lista;
        }

        /// <summary>
        /// Overload of the list read that also takes the history sequence. It returns one record
        /// straight from ObtenerEntidadProgramaSaludHistorico, with no copying.
        /// </summary>
        public async Task<EntidadProgramaSaludHistoricoModelView> ObtenerTodosPorEntidadSalud(decimal secuenciaHistorico, decimal codEntidadProgramaSalud)
        {
            var historico = await _entidadProgramaSaludHistoricoBD.ObtenerEntidadProgramaSaludHistorico(secuenciaHistorico, codEntidadProgramaSalud);
            return historico;
        }

        public async Task Guardar(EntidadProgramaSaludHistoricoModelView model)
        {
            // Mes is not mapped, so only CodMes and Anio set the period of the stored record.
            await _entidadProgramaSaludHistoricoBD.Guardar(new EntidadProgramaSaludHistorico_MSS
            {
                CODENTIDADPROGRAMASALUD = model.CodEntidadProgramaSalud,
                FECHAINSERCION = model.FechaInsercion,
                SECUENCIAHISTORICO = model.SecuenciaHistorico,
                USUARIO = model.Usuario,
                SALDORECOBROINCAPACIDAD = model.SaldoRecobroIncapacidad,
                SALDORECOBROLICENCIA = model.SaldoRecobroLicencia,
                SALDOACUMULADO = model.SaldoAcumulado,
                CODMES = model.CodMes,
                ANIO = model.Anio
            });
        }

        public async Task<bool> Eliminar(decimal secuenciaHistorico, decimal codEntidadProgramaSalud)
        {
            // The data layer's boolean result is returned unchanged.
            return await _entidadProgramaSaludHistoricoBD.Eliminar(secuenciaHistorico, codEntidadProgramaSalud);
        }
    }
}
