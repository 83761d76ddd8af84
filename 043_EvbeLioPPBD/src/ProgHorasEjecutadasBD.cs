using System;
using EVROLIN.HG.BD;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Horas ejecutadas de una línea de programación (PROGHORASEJECUTADAS_TPP), con la misma
    /// forma que ProgHorasAceptadasBD; solo lo que ProgramacionHorasPrc llama.
    /// </summary>
    public class ProgHorasEjecutadasBD : BaseBD
    {
        public ProgHorasEjecutadasBD(Motor MotorBD) : base(MotorBD)
        {
        }

        public void Insertar(ProgHorasEjecutadas_MPP modelo)
        {
            using (BDContextoProgramacionHoras DBContexto = new BDContextoProgramacionHoras(Motor))
            {
                modelo.CODPROGHORAEJECUTADA = Convert.ToDecimal(Motor.ValorSecuencia("ProgHorasEjecutadas_TPP"));
                if (string.IsNullOrEmpty(modelo.ESFINALIZADO)) modelo.ESFINALIZADO = "N";

                using (var transaccion = DBContexto.Database.BeginTransaction())
                {
                    DBContexto.ProgHorasEjecutadas_MPP.Add(modelo);

                    DBContexto.SaveChanges();

                    transaccion.Commit();
                }
            }
        }
    }
}
