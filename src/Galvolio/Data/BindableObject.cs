using System;
using System.ComponentModel;

namespace Galvolio.Data
{
    /// <summary>
    /// Base of the data objects that bindings follow: raises PropertyChanged for a named property.
    /// The event is not serialized, so listeners never travel with a saved object.
    /// </summary>
    [Serializable]
    public abstract class BindableObject : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Methods

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
