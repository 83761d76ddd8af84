using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet ConceptoFltDs de ConceptoBD.CargarConceptos, en su forma mas simple: Motor.CargarDatos le agrega la tabla Concepto.
    /// </summary>
    [Serializable]
    public partial class ConceptoFltDs : DataSet
    {

        public ConceptoFltDs()
        {
            this.DataSetName = "ConceptoFltDs";
        }
    }
}
