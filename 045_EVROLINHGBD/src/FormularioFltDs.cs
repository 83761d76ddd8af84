using System;
using System.Data;

namespace EVROLIN.HG.BD
{
    /// <summary>
    /// DataSet de filtro de FormularioBD (campo dsFiltro), en su forma mas simple: ningun codigo le agrega tablas.
    /// </summary>
    [Serializable]
    public partial class FormularioFltDs : DataSet
    {
        public FormularioFltDs()
        {
            this.DataSetName = "FormularioFltDs";
        }
    }
}
