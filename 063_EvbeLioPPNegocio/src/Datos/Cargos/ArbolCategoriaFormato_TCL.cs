using System;

namespace EvbeLio.PP.Datos.Cargos
{
    /// <summary>
    /// Formato del árbol de categorías: une el cargo con su categoría. Tabla ARBOLCATEGORIAFORMATO_TCL; solo las columnas que CargoEmpresaSe lee.
    /// </summary>
    public class ArbolCategoriaFormato_TCL
    {
        public decimal CODARBOLCATEGORIAFORMATO { get; set; }
        public decimal CODARBOLCATEGORIA { get; set; }
    }
}
