// Stand-in for Realm (not served): the Realm database engine is not rebuilt, so a Realm file can't be
// opened: Realm.GetInstance throws and the caller skips the file. The model types and attributes that
// Fody-woven model classes use are here; their objects are never managed, so they keep their values in
// their own fields.
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Realms
{
    public class RealmConfiguration
    {
        public RealmConfiguration(string optionalPath = null) { DatabasePath = optionalPath; }

        public string DatabasePath { get; }
        public ulong SchemaVersion { get; set; }
    }

    public sealed class Realm : IDisposable
    {
        private Realm() { }

        public static Realm GetInstance(RealmConfiguration config) =>
            throw new NotSupportedException("Realm databases can't be read: the Realm engine is not available (" + config?.DatabasePath + ").");

        public IQueryable<T> All<T>() where T : RealmObject => Enumerable.Empty<T>().AsQueryable();

        public void Dispose() { }
    }

    public abstract class RealmObjectBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Always false: no object is bound to a Realm.</summary>
        public bool IsManaged => false;

        protected object GetValue(string propertyName) => throw NotManaged();
        protected void SetValue(string propertyName, object value) => throw NotManaged();
        protected void SetValueUnique(string propertyName, object value) => throw NotManaged();

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        private static InvalidOperationException NotManaged() => new InvalidOperationException("The object is not managed by a Realm.");
    }

    public abstract class RealmObject : RealmObjectBase { }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public sealed class MapToAttribute : Attribute
    {
        public MapToAttribute(string mapping) { Mapping = mapping; }
        public string Mapping { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PrimaryKeyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class WovenPropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class WovenAttribute : Attribute
    {
        public WovenAttribute(Type helperType) { HelperType = helperType; }
        public Type HelperType { get; }
    }
}

namespace Realms.Weaving
{
    public interface IRealmObjectHelper
    {
        RealmObjectBase CreateInstance();
        void CopyToRealm(RealmObjectBase instance, bool update, bool skipDefaults);
        bool TryGetPrimaryKeyValue(RealmObject instance, out object value);
    }
}
