using Oracle.ManagedDataAccess.Client;
using Dapper;
using Oracle.EntityFrameworkCore.Query.Internal;
using FendaNo.Modelo.PE.TO;

namespace FendaNo.BD.PE.TO
{
    public class ReporteBD_TO : BaseBD
    {
        private readonly Contexto.TO.BDContextoPrestacionesEconomicas_TO _contexto;

        public ReporteBD_TO(Motor motor) : base(motor)
        {
            // The context comes from the given motor rather than being created here, so the motor
            // owns its lifetime.
            _contexto = motor.BDContextoPrestacionesEconomicas_TO;
        }
    }
}
