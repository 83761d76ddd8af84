using System;

namespace EvbeLio.PP.Datos.Cargos
{
    /// <summary>
    /// Categoría (nombre de la clase) del cargo. Tabla ARBOLCATEGORIA_TCL; solo las columnas que CargoEmpresaSe lee.
    /// </summary>
    public class ArbolCategoria_TCL
    {
        public decimal CODARBOLCATEGORIA { get; set; }
        public string NOMBRE { get; set; }
    }
}
