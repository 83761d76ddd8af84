/*
 * Bank branch row tied to a bank code; CODCIUDAD is nullable, so a branch may have no city.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class BancoSucursal_MH
    {
        public decimal CODBANCOSUCURSAL { get; set; }
        public decimal CODBANCO { get; set; }
        public string BANCOSUCURSAL { get; set; }
        public Nullable<decimal> CODCIUDAD { get; set; }
    }
}
