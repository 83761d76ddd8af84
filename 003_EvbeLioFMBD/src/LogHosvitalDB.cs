/*
 * Builds and stores log rows that pair a novelty code with the JSON sent and received in a call.
 * LogService only creates the entity, giving it the next IDLOG and the current time, and does not
 * add it to the context. GuardarLog adds a given entity and saves it, so callers build a row with
 * the first method and persist it with the second.
 */
using EVROLIN.HG.BD;
using EvbeLio.FM.BD.Contexto;
using EvbeLio.FM.Modelo;
using System;
using System.Linq;
using LogServicioHosvital_MFM = FendaNo.Modelo.FM.LogServicioHosvital_MFM;

namespace EvbeLio.FM.BD
{
    public class LogHosvitalDB : BaseBD
    {
        /// <summary>
        /// Created in the constructor from the Motor held by the base class and used by both
        /// methods.
        /// </summary>
        private FMContexto _contexto;
        public LogHosvitalDB(Motor MotorBD) : base(MotorBD)
        {
            _contexto = new FMContexto(Motor);
        }

        /// <summary>
        /// Configura log para consumo hosvital
        /// </summary>
        /// <param name="codNovedad"></param>
        /// <param name="jsonReq"></param>
        /// <param name="jsonResp"></param>
        /// <returns>log</returns>
        public LogServicioHosvital_MFM LogService(int codNovedad, string jsonReq, string jsonResp)
        {
            int id = 1;
            // With an empty table the id stays 1; otherwise it is one above the highest IDLOG,
            // e.g. existing ids 1 to 7 give 8.
            if (_contexto.LogServiceHosvital.Count() > 0)
            {
                id = _contexto.LogServiceHosvital.Max(x => x.IDLOG) + 1;
            }

            LogServicioHosvital_MFM response = new LogServicioHosvital_MFM
            {
                IDLOG = id,
                FECHA = DateTime.Now,
                CODNOVEDAD = codNovedad,
                JSONREQHOSVITAL = jsonReq,
                JSONRESPHOSVITAL = jsonResp
            };

            return response;
        }

        /// <summary>
        /// Almacena log en base de datos
        /// </summary>
        /// <param name="log"></param>
        public void GuardarLog(LogServicioHosvital_MFM log)
        {
            _contexto.LogServiceHosvital.Add(log);
            _contexto.SaveChanges();
        }

    }
}
