/*
 * Wraps the engine passed to the base class and exposes a context that is built only when first
 * needed.
 */
using System.Data.Entity;
using System.Data.SqlClient;
using EvbeLio.EO.BD.Contexto;
using EvbeLio.EO.Modelo;

namespace EvbeLio.EO.BD
{
    public partial class CaracteristicaOcurrenciaDB : EVROLIN.HG.BD.BaseBD
    {
        public CaracteristicaOcurrenciaDB(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            
        }

        private BDContextoCaracteristicaOcurrencia _BDContexto { get; set; }

        private BDContextoCaracteristicaOcurrencia BDContexto
        {
            get
            {
                // The first read creates the context from the base class's Motor, and later reads
                // return that same instance.
                if (this._BDContexto == null)
                    this._BDContexto = new BDContextoCaracteristicaOcurrencia(Motor);
                return this._BDContexto;
            }
        }
    }
}
