/*
 * Loads every administrative act record from the PE context obtained through the Motor.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.BD.PE
{
    public class NombramientoBD : BaseBD
    {
        private readonly PEContexto _PEContexto;
        public NombramientoBD(Motor motor) : base(motor)
        {
            _PEContexto = motor.PEContexto;
        }
        /// <summary>
        /// Unfiltered and unpaged: the whole table is read into a new list on each call.
        /// </summary>
        public List<ActoAdministrativo_MH> TraerActos()
        {
            return _PEContexto.ActoAdministrativo_MH.ToList();
        }
    }
}
