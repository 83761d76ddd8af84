using System;

namespace EvbeLio.PP.Datos.Cargos
{
    /// <summary>
    /// Centro de costo del cargo. Tabla CENTROCOSTO_TCL; solo las columnas que CargoEmpresaSe lee.
    /// </summary>
    public class CentroCosto_TCL
    {
        public string CODCENTROCOSTO { get; set; }
        public string CENTROCOSTO { get; set; }
    }
}
