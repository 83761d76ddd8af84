using System;

namespace EvbeLio.PP.Datos.Cargos
{
    /// <summary>
    /// Clase de cargo. Tabla CARGOCLASE_TPP; solo las columnas que CargoEmpresaSe lee.
    /// </summary>
    public class CargoClase_TPP
    {
        public string CODCARGOCLASE { get; set; }
        public string CARGOCLASE { get; set; }
    }
}
