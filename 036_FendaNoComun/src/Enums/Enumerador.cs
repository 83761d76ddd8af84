namespace FendaNo.Comun.Enums
{
    /// <summary>
    /// Base de los enumeradores con identificador y nombre (EstadoPAsoEnum, TablaMaestraEnum, los *_Enum de FendaNo.Modelo).
    /// </summary>
    public abstract class Enumerador
    {
        public int Id { get; private set; }
        public string Nombre { get; private set; }

        protected Enumerador(int id, string nombre)
        {
            Id = id;
            Nombre = nombre;
        }
    }
}
