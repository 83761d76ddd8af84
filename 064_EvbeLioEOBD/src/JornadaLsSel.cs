using EVROLIN.HG.BD;

namespace EvbeLio.EO.BD
{
    /// <summary>
    /// Lista de Seleccion para JornadaEducativa_TEO (the table EstablecimientoEducativoBD.ValidaJornada reads);
    /// written for the school screens, whose file is not in the first commit.
    /// </summary>
    public class JornadaLsSel : LsSel
    {
        public JornadaLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "JornadaEducativa_TEO", "CodJornadaEducativa", "JornadaEducativa", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }

    /// <summary>
    /// Lista de Seleccion para la caracterizacion del establecimiento (CodCaracterizacion of EstablecimientoEducativoBD);
    /// written for the school screens, whose file is not in the first commit.
    /// </summary>
    public class CaracterizacionLSSel : LsSel
    {
        public CaracterizacionLSSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "Caracterizacion_TEO", "CodCaracterizacion", "Caracterizacion", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
