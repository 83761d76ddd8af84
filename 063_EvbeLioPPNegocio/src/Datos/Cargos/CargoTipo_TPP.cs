using System;

namespace EvbeLio.PP.Datos.Cargos
{
    /// <summary>
    /// Tipo de cargo. Tabla CARGOTIPO_TPP; solo las columnas que CargoEmpresaSe lee.
    /// </summary>
    public class CargoTipo_TPP
    {
        public string CODCARGOTIPO { get; set; }
        public string CARGOTIPO { get; set; }
    }
}
