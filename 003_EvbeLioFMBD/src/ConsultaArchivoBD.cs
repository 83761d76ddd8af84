/*
 * Reads a Consulta_MFM by its decimal code, and wraps each ConsultaReserva_MFM row of that code in
 * a ConsultaReserva_M. Both reads use one FMContexto created in the constructor.
 */
using EVROLIN.HG.BD;
using EvbeLio.FM.BD.Contexto;
using EVROLIN.HG.Comun;
using EvbeLio.FM.Modelo;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace EvbeLio.FM.BD
{
    public class ConsultaArchivoBD : BaseBD
    {
        private readonly FMContexto _contexto;

        public ConsultaArchivoBD(Motor MotorBD) : base(MotorBD)
        {
            _contexto = new FMContexto(this.Motor);
        }

        public Consulta_MFM SeleccionarConsulta(decimal codConsulta)
        {
            // Returns null when no row has that code.
            return _contexto.Consulta_MFM.FirstOrDefault(x => x.CODCONSULTA == codConsulta);
        }

        public List<ConsultaReserva_M> SeleccionarConsultaReservaLista(decimal codConsulta)
        {
            // Each wrapper starts with Existe false and Valor 0 for callers to set. A code with no
            // rows gives an empty list rather than null.
            return _contexto.ConsultaReserva_MFM
                .Where(x => x.CODCONSULTA == codConsulta)
                .Select(x => new ConsultaReserva_M
                {
                    ConsultaReserva = x,
                    Existe = false,
                    Valor = 0
                })
                .ToList();
        }
    }
}
