/*
 * Carries a control kind, plus a table name and the names of its ID and description columns, as
 * plain settable properties.
 */
using System;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.Proceso
{
    [Serializable]
    public class DepuracionColumnaControl
    {
        public EnumDepuracionColumnaControl Control { get; set; }
        public string Tabla { get; set; }
        public string ColumnaID { get; set; }
        public string ColumnaDescripcion { get; set; }
    }
}
