namespace EvbeLio.CL.Proceso
{
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Proceso;
    using EvbeLio.CL.BD;

    /// <summary>
    /// Tipos de incremento (INCREMENTOTIPO_TCL) para IncrementoUC, IncrementoFltUC y AplicarEmbargoFltUC. Cada operacion abre y
    /// libera su propio IncrementoTipoBD.
    /// </summary>
    public class IncrementoTipoPrc : BasePrc
    {
        public IncrementoTipoPrc(Motor MotorBD) : base(MotorBD)
        {
        }

        /// <summary>
        /// Fila con codigo -1 y textos vacios, como la crea EmbargoIncrementoPrc; IncrementoTipoBD.Filtrar la toma como "sin filtro".
        /// </summary>
        public IncrementoDs.INCREMENTOTIPO_TCLRow CrearModelo()
        {
            return new IncrementoDs.INCREMENTOTIPO_TCLDataTable().AddINCREMENTOTIPO_TCLRow(-1, string.Empty, string.Empty, string.Empty);
        }

        public IncrementoDs.INCREMENTOTIPO_TCLRow Seleccionar(IncrementoDs.INCREMENTOTIPO_TCLRow Modelo)
        {
            using (IncrementoTipoBD bdIncrementoTipo = new IncrementoTipoBD(Motor))
            {
                return bdIncrementoTipo.Seleccionar(Modelo);
            }
        }

        public IncrementoDs.INCREMENTOTIPO_TCLDataTable Filtrar(IncrementoDs.INCREMENTOTIPO_TCLRow Modelo)
        {
            using (IncrementoTipoBD bdIncrementoTipo = new IncrementoTipoBD(Motor))
            {
                return bdIncrementoTipo.Filtrar(Modelo);
            }
        }

        public string ObtenerValorTipoIncremento(decimal CodIncrementoTipo)
        {
            using (IncrementoTipoBD bdIncrementoTipo = new IncrementoTipoBD(Motor))
            {
                return bdIncrementoTipo.ObtenerValorTipoIncremento(CodIncrementoTipo);
            }
        }
    }
}
