using System;

namespace EvbeLio.PP.Datos.Cargos
{
    /// <summary>
    /// Cargo estándar: da el nombre del cargo. Tabla CARGO_TPP_ESTANDAR; solo las columnas que CargoEmpresaSe lee.
    /// </summary>
    public class Cargo_TPP_Estandar
    {
        public string CODCARGOESTANDARD { get; set; }
        public string CARGO { get; set; }
    }
}
