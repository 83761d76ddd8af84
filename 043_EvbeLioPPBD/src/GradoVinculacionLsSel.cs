/*
 * Lists the distinct grades found in CargoValor_TPP, either for one cargo empresa or for every
 * cargo, and a DepPlanta list of grades from Grado_TPP limited by an alias table. When
 * configuration 6226 reads "S" in any letter case, the CargoValor lists also filter on CodEsquema,
 * which defaults to "0".
 */
using System;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Clase ListaSeleccionComun desde Interfaz hasta SP
    /// </summary>
    public class GradoVinculacionLsSel : LsSel
    {
        public GradoVinculacionLsSel(Motor MotorBD, Boolean AgregarItemTodo, String CodCargoEmpresa, string CodEsquema = "0")
            : base(MotorBD, "CargoValor_TPP Cv ,CargoEmpresa_TPP Ce", "Distinct(Cv.Grado)", "Cv.Grado", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            // The two tables are joined on CodCargo, so only grades valued for the cargo behind
            // this cargo empresa appear.
            Condicion = " Cv.CodCargo = Ce.CodCargo and Ce.CodCargoEmpresa = " + Motor.Sql.Cadena(CodCargoEmpresa) + (Motor.LeerConfiguracion(6226, "N").Equals("S", StringComparison.OrdinalIgnoreCase) ? " AND Cv.CodEsquema = " + Motor.Sql.Cadena(CodEsquema) : "");

        }

        /// <summary>
        /// A call with three arguments binds here rather than to the constructor above, because C#
        /// prefers the overload that needs no default. The string then becomes CodEsquema, and when
        /// configuration 6226 is not "S" Condicion is an empty string.
        /// </summary>
        public GradoVinculacionLsSel(Motor MotorBD, Boolean AgregarItemTodo, string CodEsquema = "0")
            : base(MotorBD, "CargoValor_TPP Cv", "Distinct(Cv.Grado)", "Cv.Grado", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            Condicion = Motor.LeerConfiguracion(6226, "N").Equals("S", StringComparison.OrdinalIgnoreCase) ? " Cv.CodEsquema = " + Motor.Sql.Cadena(CodEsquema) : "";
        }
    }

    /// <summary>
    /// Clase ListaSeleccionComun desde Interfaz hasta SP
    /// </summary>
    public class GradoVinculacionDepPlantaLsSel : LsSel
    {
        public GradoVinculacionDepPlantaLsSel(Motor MotorBD, Boolean AgregarItemTodo)
            : base(MotorBD, "Grado_TPP", "Distinct(CodGrado)", "codGrado", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            Condicion = "CodGrado in (select CodEntrada from ALIASNUMERODET_TH where codaliasnumero= 'DPPLANVLGRAD' and codsalida= 1)";
        }
    }
}
