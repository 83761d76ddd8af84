using System;

namespace EvbeLio.PP.Datos.Cargos
{
    /// <summary>
    /// Educación exigida por el cargo. Tabla EDUCACION_TCL; solo las columnas que CargoEmpresaSe lee.
    /// </summary>
    public class Educacion_TCL
    {
        public string CODEDUCACION { get; set; }
    }
}
