/*
 * Three code and description pairs with no logic. Every member is a string and stays null until
 * set.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    /// <summary>
    /// Modelo para exportar a excel
    /// </summary>
    public class CargoMatrizE
    {
        public String CODCARGOTIPO { get; set; }

        public String CARGOTIPO { get; set; }

        public String CODCARGO { get; set; }

        public String CARGO { get; set; }

        public String CODCARGOEMPRESA { get; set; }

        public String CARGOEMPRESA { get; set; }
    }
}
