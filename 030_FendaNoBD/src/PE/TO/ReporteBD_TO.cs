using System.Linq;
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

        /// <summary>
        /// Archivo generado por una petición, con el nombre y el estado de la petición; null si la
        /// petición no tiene archivo. Peticiones and their files live in the general database, on
        /// this context, whatever connection the caller names.
        /// </summary>
        public PeticionArchivo_M_TO SeleccionarPeticionArchivo(decimal codPeticion, string cadenaConexion)
        {
            return (from p in _contexto.Peticion_MPE
                    join pa in _contexto.PeticionArchivo_MPE on p.CODPETICION equals pa.CODPETICION
                    where p.CODPETICION == codPeticion
                    select new PeticionArchivo_M_TO
                    {
                        CODPETICION = p.CODPETICION,
                        PETICION = p.PETICION,
                        FORMATO = pa.FORMATO,
                        ARCHIVOBYTE = pa.ARCHIVO,
                        ESTADO = p.ESTADO
                    }).FirstOrDefault();
        }
    }
}
