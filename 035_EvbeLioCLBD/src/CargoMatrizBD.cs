/*
 * Reads position data through a context that is built on first use and then kept. One query
 * returns the position-matrix rows in force at the current moment. The other gathers three lists
 * into one untyped list for building a tree: all position types, positions whose ACTIVO is "A",
 * and all company-position rows.
 */
using EVROLIN.HG.BD;
using EvbeLio.CL.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using System.Collections.Generic;
using System;
using System.Linq;


namespace EvbeLio.CL.BD
{
    public class CargoMatrizBD : BaseBD
    {
        public CargoMatrizBD(Motor MotorBD)
            : base(MotorBD) { }

        private BDContextoCargoMatriz _BDContexto { get; set; }

        /// <summary>
        /// Created on first access from the inherited Motor and reused by every later call on this
        /// instance.
        /// </summary>
        private BDContextoCargoMatriz BDContexto
        {
            get
            {
                if (_BDContexto == null)
                    _BDContexto = new BDContextoCargoMatriz(Motor);
                return _BDContexto;
            }
        }
        /// <summary>
        /// Carga la Matriz de cargos
        /// </summary>
        /// <returns>Lista con los cargos y sus detalles</returns>
        public List<CargoMatriz_MPP> CargarCargoMatriz()
        {
            // A row counts when it has started (FECHAINI <= now) and either has no end or ends at
            // or after now; && binds tighter than ||, so these are two alternatives. A row with
            // FECHAFIN null is kept, while one whose FECHAFIN is already past is dropped.
            List<CargoMatriz_MPP> prueba = BDContexto.CargoMatriz_MPP
                                                .Where(cm =>
                                                cm.FECHAFIN == null && cm.FECHAINI <= DateTime.Now ||
                                                cm.FECHAINI <= DateTime.Now && cm.FECHAFIN >= DateTime.Now
                                                ).ToList();
            return prueba;
        }

        /// <summary>
        /// Callers must read by position (0 types, 1 active positions, 2 company links) and cast
        /// each element back to its typed List.
        /// </summary>
        public List<object> CargarArbol()
        {
            List<object> matriz = new List<object>();
            matriz.Add(
                BDContexto.CargoTipo_MPP.Select(ct => ct).ToList()
                );
            matriz.Add(
              BDContexto.Cargo_MPP.Where(c => c.ACTIVO == "A").ToList()
                );
            matriz.Add(
              BDContexto.CargoEmpresa_MPP.Select(ce => ce).ToList()
                );
            return matriz;
        }
    }
}
