// Stand-in for the suite's MVVM toolkit (Seldavex.MvvmTools): property change helper, commands and collections.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Seldavex.MvvmTools.Collections.Interfaces;

namespace Seldavex.MvvmTools.Helpers.Implementations
{
    public class PropertyChangeHelper : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(T value, ref T field, string name)
        {
            if (EqualityComparer<T>.Default.Equals(value, field))
            {
                return false;
            }
            field = value;
            OnPropertyChanged(name);
            return true;
        }

        protected bool SetProperty<T>(T value, T current, Action setter, [CallerMemberName] string name = null)
        {
            if (EqualityComparer<T>.Default.Equals(value, current))
            {
                return false;
            }
            setter();
            OnPropertyChanged(name);
            return true;
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}

namespace Seldavex.MvvmTools.Commands
{
    public class GenericCommand<T> : ICommand
    {
        private readonly Action<T> m_execute;
        private readonly Func<T, bool> m_canExecute;

        public GenericCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            m_execute = execute;
            m_canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return m_canExecute == null || m_canExecute((T)parameter);
        }

        public void Execute(object parameter)
        {
            m_execute((T)parameter);
        }

        public void Update()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class GenericManualCommand<T> : GenericCommand<T>
    {
        public GenericManualCommand(Action<T> execute) : base(execute)
        {
        }
    }

    public class Command : GenericCommand<object>
    {
        public Command(Action execute, Func<bool> canExecute = null)
            : base(o => execute(), canExecute == null ? null : o => canExecute())
        {
        }
    }
}

namespace Seldavex.MvvmTools.Collections.Interfaces
{
    public interface IObservableCollection<T> : IList<T>, INotifyCollectionChanged
    {
    }
}

namespace Seldavex.MvvmTools.Collections
{
    public class ObservableCollection<T> : System.Collections.ObjectModel.ObservableCollection<T>, IObservableCollection<T>
    {
    }

    /// <summary>A read-only list of targets converted from a source collection, each when it is first read.</summary>
    public class ConverterObservableCollection<TSource, TTarget> : IList<TTarget>, INotifyCollectionChanged
    {
        private readonly bool m_convertAtOnce;
        private readonly Dictionary<TSource, TTarget> m_converted = new Dictionary<TSource, TTarget>();
        private IList<TSource> m_source;

        public ConverterObservableCollection(bool convertAtOnce)
        {
            m_convertAtOnce = convertAtOnce;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public Func<TSource, TTarget> Converter { get; set; }

        public IList<TSource> Source
        {
            get { return m_source; }
            set
            {
                if (m_source is INotifyCollectionChanged oldSource)
                {
                    oldSource.CollectionChanged -= OnSourceChanged;
                }
                m_source = value;
                if (m_source is INotifyCollectionChanged newSource)
                {
                    newSource.CollectionChanged += OnSourceChanged;
                }
                OnSourceChanged(null, null);
            }
        }

        public int Count => m_source?.Count ?? 0;

        public bool IsReadOnly => true;

        public TTarget this[int index]
        {
            get
            {
                var item = m_source[index];
                if (!m_converted.TryGetValue(item, out var target))
                {
                    target = Converter(item);
                    m_converted[item] = target;
                }
                return target;
            }
            set { throw new NotSupportedException(); }
        }

        private void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            foreach (var item in m_converted.Keys.Where(k => m_source == null || !m_source.Contains(k)).ToList())
            {
                m_converted.Remove(item);
            }
            if (m_convertAtOnce)
            {
                this.ToList();
            }
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public IEnumerator<TTarget> GetEnumerator()
        {
            for (var i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public int IndexOf(TTarget item) => this.ToList().IndexOf(item);

        public bool Contains(TTarget item) => IndexOf(item) >= 0;

        public void CopyTo(TTarget[] array, int arrayIndex) => this.ToList().CopyTo(array, arrayIndex);

        public void Add(TTarget item) => throw new NotSupportedException();

        public void Insert(int index, TTarget item) => throw new NotSupportedException();

        public bool Remove(TTarget item) => throw new NotSupportedException();

        public void RemoveAt(int index) => throw new NotSupportedException();

        public void Clear() => throw new NotSupportedException();
    }
}
