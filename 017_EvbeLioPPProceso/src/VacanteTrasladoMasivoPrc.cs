/*
 * Thin process layer over mass-transfer vacancy data. It passes filter values through to the data
 * object and returns the command it builds, and it deletes one vacancy identified by transfer,
 * dependency, area and level.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

using EvbeLio.PP.BD;

namespace EvbeLio.PP.Proceso
{
    public class VacanteTrasladoMasivoPrc : BasePrc
    {
        public VacanteTrasladoMasivoPrc(Motor MotorBD) : base(MotorBD)
        {
        }

        /// <summary>
        /// The arguments are object-typed, so callers hand values straight through to the data
        /// layer without conversion.
        /// </summary>
        public IDbCommand CargarFiltro(Object CodTrasladoMasivo, Object CodDependencia, Object CodAreaEducativa, Object CodNivelDicta)
        {
            VacanteTrasladoMasivoBD bdVacante = new VacanteTrasladoMasivoBD(Motor);
            return bdVacante.CargarFiltro(CodTrasladoMasivo, CodDependencia, CodAreaEducativa, CodNivelDicta);
        }

        /// <summary>
        /// Disposes its data object after the delete.
        /// </summary>
        public void Eliminar(decimal CodTrasladoMasivo, string CodDependencia, decimal CodAreaEducativa, decimal CodNivelDicta)
        {
            using (var bd = new VacanteTrasladoMasivoBD(Motor))
            {
                bd.Borrar(CodTrasladoMasivo, CodDependencia, CodAreaEducativa, CodNivelDicta);
            }
        }


    }
}
