namespace EVROLIN.HG.Proceso
{
    /// <summary>
    /// Creates process status rows and updates their state, description and percentage through
    /// ProcesoEstadoBD.
    /// </summary>
    public class ProcesoEstadoPrc : BasePrc
    {
        private BD.ProcesoEstadoBD bdProceso;
        public ProcesoEstadoPrc(BD.Motor Motor)
            : base(Motor)
        {
            bdProceso = new BD.ProcesoEstadoBD(Motor);
        }
        public long Nuevo(string Proceso, string ProcesoTipo)
        {
            return bdProceso.Insertar(Proceso, ProcesoTipo);
        }
        public long Nuevo(string Proceso, string ProcesoTipo, string ParamXML)
        {
            return bdProceso.Insertar(Proceso, ProcesoTipo, ParamXML);
        }
        /// <summary>
        /// "T" and "E" go through CambiarEstadoFinal unless EstadoNuevo is true. Any other state,
        /// or EstadoNuevo true, goes through CambiarEstado. For example, ("T", EstadoNuevo: true)
        /// is written as an ordinary change.
        /// </summary>
        public void EstadoSet(long CodProceso, string Estado, string EstadoDescripcion, decimal Porc = 0, bool EstadoNuevo = false)
        {
            //Se agrega estado nuevo, por la recepción de estados distintos a T y E por todo el proceso, y no se puede 
            //cambiar el estado a los que no se les envien ese estado.
            if ((Estado == "T" || Estado == "E") && !EstadoNuevo)
                bdProceso.CambiarEstadoFinal(CodProceso, Estado, EstadoDescripcion, Porc);
            else bdProceso.CambiarEstado(CodProceso, Estado, EstadoDescripcion, Porc);
        }
        public void EstadoSetReenvio(long CodProceso, string Estado, string EstadoDescripcion, decimal Porc)
        {
            bdProceso.CambiarEstadoReenvio(CodProceso, Estado, EstadoDescripcion, Porc);
        }
    }
}
