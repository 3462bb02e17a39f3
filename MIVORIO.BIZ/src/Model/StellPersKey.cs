namespace MIVORIO.BIZ.Model
{
    /// <summary>
    /// Immutable pair of a position key and a person key; both are fixed at construction and have
    /// no setters.
    /// </summary>
    public class StellPersKey
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="StellPersKey" /> Klasse.
        /// </summary>
        /// <param name="stellKey">Der stell key.</param>
        /// <param name="persKey">Der pers key.</param>
        public StellPersKey(int stellKey, int persKey)
        {
            StellKey = stellKey;
            PersKey = persKey;
        }

        /// <summary>
        /// Gets the pers key.
        /// </summary>
        /// <value>Der pers key</value>
        public int PersKey { get;}

        /// <summary>
        /// Gets the stell key.
        /// </summary>
        /// <value>Der stell key</value>
        public int StellKey { get; }
    }
}
