// Stand-in for Elmish.WPF (not served by any registry): only the members that 001_Da/src calls, written
// from those call sites. Bindings become properties of a dynamic view model set as the window's DataContext.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Elmish.WPF;

/// <summary>A named view-model property. The type parameters only check what callers combine.</summary>
public sealed class Binding<TModel, TMsg>
{
    internal readonly string Name;
    internal readonly Func<Action<object>, Slot> Make;
    internal Binding(string name, Func<Action<object>, Slot> make) { Name = name; Make = make; }
    public static implicit operator Binding<TModel, TMsg>(Binding<TModel> b) => new(b.Name, b.Make);
}

/// <summary>A binding that dispatches nothing (oneWay/oneWayOpt called without a message type); it
/// converts to a Binding of any message type.</summary>
public sealed class Binding<TModel>
{
    internal readonly string Name;
    internal readonly Func<Action<object>, Slot> Make;
    internal Binding(string name, Func<Action<object>, Slot> make) { Name = name; Make = make; }
}

/// <summary>One property of a view model: Get reads it from a model (updating nested view models),
/// Set turns a value written by the view into a dispatched message.</summary>
internal sealed class Slot
{
    internal object Value;
    internal Func<object, object> Get;
    internal Action<object, object> Set;
}

internal sealed class Command : ICommand
{
    internal Func<object, bool> Can;
    internal Action<object> Run;
    public event EventHandler CanExecuteChanged;
    public bool CanExecute(object p) => Can(p);
    public void Execute(object p) => Run(p);
    internal void Changed() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
}

internal sealed class ViewModel : DynamicObject, INotifyPropertyChanged
{
    readonly Dictionary<string, Slot> slots = new();
    object model;
    public event PropertyChangedEventHandler PropertyChanged;

    internal ViewModel(object m, IEnumerable<(string, Func<Action<object>, Slot>)> bindings, Action<object> dispatch)
    {
        model = m;
        foreach (var (name, make) in bindings)
        {
            var s = make(dispatch);
            s.Value = s.Get(m);
            slots[name] = s;
        }
    }

    /// <summary>Recomputes every property and raises PropertyChanged for those that changed.</summary>
    internal void Update(object m)
    {
        model = m;
        foreach (var (name, s) in slots)
        {
            var v = s.Get(m);
            if (Equals(v, s.Value)) continue;
            s.Value = v;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    public override bool TryGetMember(GetMemberBinder b, out object r)
    {
        var ok = slots.TryGetValue(b.Name, out var s);
        r = s?.Value;
        return ok;
    }

    public override bool TrySetMember(SetMemberBinder b, object v)
    {
        if (!slots.TryGetValue(b.Name, out var s) || s.Set == null) return false;
        s.Set(v, model);
        return true;
    }

    public override IEnumerable<string> GetDynamicMemberNames() => slots.Keys;

    internal static ViewModel Of<TModel, TMsg>(object m, FSharpList<Binding<TModel, TMsg>> bs, Action<object> d) =>
        new(m, bs.Select(b => (b.Name, b.Make)), d);
}

/// <summary>Union: Tag 0 Closed, 2 Visible of T.</summary>
public sealed class WindowState<T>
{
    public int Tag { get; }
    public T Item { get; }
    WindowState(int tag, T item) { Tag = tag; Item = item; }
    public static WindowState<T> Closed { get; } = new(0, default);
    public static WindowState<T> NewVisible(T item) => new(2, item);
}

public static class WindowState
{
    public static WindowState<T> ofVOption<T>(FSharpValueOption<T> o) =>
        o.IsSome ? WindowState<T>.NewVisible(o.Value) : WindowState<T>.Closed;
}

/// <summary>Loop settings as the caller passes them; the stand-in does not use them.</summary>
public sealed record ElmConfig(bool Flag1, bool Flag2, bool Flag3, int Number);

/// <summary>Binding functions; each returns a function from the property name to the binding. Trailing
/// arguments that every caller passes as null are accepted and ignored.</summary>
public static class Binding
{
    static FSharpFunc<string, Binding<M, G>> B<M, G>(Func<Action<object>, Slot> make) =>
        FuncConvert.FromFunc((string n) => new Binding<M, G>(n, make));

    static T To<T>(object v) => v is T t ? t : (T)Convert.ChangeType(v, typeof(T));

    public static FSharpFunc<string, Binding<M>> oneWay<M, T>(FSharpFunc<M, T> get) =>
        FuncConvert.FromFunc((string n) => new Binding<M>(n, _ => new Slot { Get = m => get.Invoke((M)m) }));

    public static FSharpFunc<string, Binding<M, G>> oneWay<M, T, G>(FSharpFunc<M, T> get) =>
        FuncConvert.FromFunc((string n) => (Binding<M, G>)oneWay(get).Invoke(n));

    public static FSharpFunc<string, Binding<M>> oneWayOpt<M, T>(FSharpFunc<M, FSharpValueOption<T>> get) =>
        oneWay(FuncConvert.FromFunc((M m) => get.Invoke(m) is { IsSome: true } o ? (object)o.Value : null));

    public static FSharpFunc<string, Binding<M, G>> oneWayOpt<M, T, G>(FSharpFunc<M, FSharpOption<T>> get) =>
        oneWay<M, object, G>(FuncConvert.FromFunc((M m) => get.Invoke(m) is { } o ? (object)o.Value : null));

    public static FSharpFunc<string, Binding<M, G>> twoWay<M, T, G>(FSharpFunc<M, T> get, FSharpFunc<T, FSharpFunc<M, G>> set, object unused) =>
        B<M, G>(d => new Slot { Get = m => get.Invoke((M)m), Set = (v, m) => d(set.Invoke(To<T>(v)).Invoke((M)m)) });

    public static FSharpFunc<string, Binding<M, G>> twoWayOpt<M, T, G>(FSharpFunc<M, FSharpValueOption<T>> get, FSharpFunc<FSharpValueOption<T>, FSharpFunc<M, G>> set, object unused) =>
        B<M, G>(d => new Slot
        {
            Get = m => get.Invoke((M)m) is { IsSome: true } o ? o.Value : null,
            Set = (v, m) => d(set.Invoke(v == null ? FSharpValueOption<T>.ValueNone : FSharpValueOption<T>.NewValueSome(To<T>(v))).Invoke((M)m)),
        });

    /// <summary>A command: exec gives the message to dispatch (or none), can gives CanExecute; both see
    /// the latest model. CanExecuteChanged is raised on every update.</summary>
    static FSharpFunc<string, Binding<M, G>> Cmd<M, G>(Func<object, M, FSharpValueOption<G>> exec, Func<object, M, bool> can) =>
        B<M, G>(d =>
        {
            M cur = default;
            var c = new Command { Can = p => can(p, cur) };
            c.Run = p => { if (exec(p, cur) is { IsSome: true } r) d(r.Value); };
            return new Slot { Get = m => { cur = (M)m; c.Changed(); return c; } };
        });

    static FSharpValueOption<G> Some<G>(G msg) => FSharpValueOption<G>.NewValueSome(msg);

    public static FSharpFunc<string, Binding<M, G>> cmd<M, G>(FSharpFunc<M, G> exec, object unused) =>
        Cmd<M, G>((p, m) => Some(exec.Invoke(m)), (p, m) => true);

    public static FSharpFunc<string, Binding<M, G>> cmdIf<M, G>(FSharpFunc<M, G> exec, FSharpFunc<M, bool> canExec, object unused) =>
        Cmd<M, G>((p, m) => Some(exec.Invoke(m)), (p, m) => canExec.Invoke(m));

    /// <summary>Executable when exec gives a message for the parameter.</summary>
    public static FSharpFunc<string, Binding<M, G>> cmdParamIf<M, G>(FSharpFunc<object, FSharpFunc<M, FSharpValueOption<G>>> exec, FSharpOption<bool> unused1, object unused2) =>
        Cmd<M, G>((p, m) => exec.Invoke(p).Invoke(m), (p, m) => exec.Invoke(p).Invoke(m).IsSome);

    public static FSharpFunc<string, Binding<M, G>> cmdParamIf<M, G>(FSharpFunc<object, FSharpFunc<M, FSharpOption<G>>> exec, FSharpOption<bool> unused1, object unused2) =>
        cmdParamIf(FuncConvert.FromFunc((object p, M m) => exec.Invoke(p).Invoke(m) is { } o ? Some(o.Value) : FSharpValueOption<G>.ValueNone), unused1, unused2);

    /// <summary>A nested view model over (model, sub-model), or null while there is no sub-model.</summary>
    public static FSharpFunc<string, Binding<M, G>> subModelOpt<M, S, G>(FSharpFunc<M, FSharpValueOption<S>> get, FSharpFunc<Unit, FSharpList<Binding<Tuple<M, S>, G>>> bindings, object unused) =>
        B<M, G>(d =>
        {
            ViewModel vm = null;
            return new Slot
            {
                Get = m =>
                {
                    if (get.Invoke((M)m) is not { IsSome: true } o) return vm = null;
                    var t = Tuple.Create((M)m, o.Value);
                    if (vm == null) vm = ViewModel.Of(t, bindings.Invoke(null), d); else vm.Update(t);
                    return vm;
                },
            };
        });

    public static FSharpFunc<string, Binding<M, G>> subModel<M, S, G>(FSharpFunc<M, S> get, FSharpFunc<Unit, FSharpList<Binding<Tuple<M, S>, G>>> bindings) =>
        subModelOpt(FuncConvert.FromFunc((M m) => FSharpValueOption<S>.NewValueSome(get.Invoke(m))), bindings, null);

    /// <summary>An ObservableCollection of nested view models, one per item, kept by id across updates;
    /// a message from an item's view model is dispatched as toMsg (id, message).</summary>
    public static FSharpFunc<string, Binding<M, G>> subModelSeq<M, TSeq, SRaw, S, Id, SG, G>(
        FSharpFunc<M, TSeq> getSubModels, FSharpFunc<Tuple<M, SRaw>, S> toBindingModel, FSharpFunc<S, Id> getId,
        FSharpFunc<Tuple<Id, SG>, G> toMsg, FSharpFunc<Unit, FSharpList<Binding<S, SG>>> bindings) where TSeq : IEnumerable<SRaw> =>
        B<M, G>(d =>
        {
            var items = new ObservableCollection<ViewModel>();
            var byId = new Dictionary<Id, ViewModel>();
            return new Slot
            {
                Get = m =>
                {
                    var next = new Dictionary<Id, ViewModel>();
                    var want = getSubModels.Invoke((M)m).Select(raw =>
                    {
                        var s = toBindingModel.Invoke(Tuple.Create((M)m, raw));
                        var id = getId.Invoke(s);
                        if (byId.TryGetValue(id, out var vm)) vm.Update(s);
                        else vm = ViewModel.Of(s, bindings.Invoke(null), x => d(toMsg.Invoke(Tuple.Create(id, (SG)x))));
                        return next[id] = vm;
                    }).ToList();
                    byId = next;
                    var keep = new HashSet<ViewModel>(want);
                    for (var i = items.Count - 1; i >= 0; i--) if (!keep.Contains(items[i])) items.RemoveAt(i);
                    for (var i = 0; i < want.Count; i++)
                    {
                        if (i < items.Count && items[i] == want[i]) continue;
                        var j = items.IndexOf(want[i]);
                        if (j < 0) items.Insert(i, want[i]); else items.Move(j, i);
                    }
                    return items;
                },
            };
        });

    /// <summary>Items' view models see (model, item); their messages pass through unchanged.</summary>
    public static FSharpFunc<string, Binding<M, G>> subModelSeq<M, TSeq, S, Id, G>(
        FSharpFunc<M, TSeq> getSubModels, FSharpFunc<S, Id> getId, FSharpFunc<Unit, FSharpList<Binding<Tuple<M, S>, G>>> bindings)
        where TSeq : IEnumerable<S> =>
        subModelSeq<M, TSeq, S, Tuple<M, S>, Id, G, G>(getSubModels, FuncConvert.FromFunc((Tuple<M, S> t) => t),
            FuncConvert.FromFunc((Tuple<M, S> t) => getId.Invoke(t.Item2)), FuncConvert.FromFunc((Tuple<Id, G> t) => t.Item2), bindings);

    /// <summary>A window made by getWindow whose DataContext is the nested view model over (model, sub);
    /// it is shown, hidden or closed by the state. Closing it by hand is cancelled and dispatches
    /// onCloseRequested when given. Modal windows are shown with ShowDialog after the update ends.
    /// W must be a Window; it is cast rather than constrained so that loading this class needs no WPF.</summary>
    public static FSharpFunc<string, Binding<M, G>> subModelWin<M, S, SG, G, W>(
        FSharpFunc<M, WindowState<S>> getState, FSharpFunc<SG, G> toMsg, FSharpFunc<Unit, FSharpList<Binding<Tuple<M, S>, SG>>> bindings,
        FSharpFunc<Unit, W> getWindow, FSharpOption<G> onCloseRequested, FSharpOption<bool> isModal) =>
        B<M, G>(d =>
        {
            Window w = null;
            ViewModel vm = null;
            return new Slot
            {
                Get = m =>
                {
                    var st = getState.Invoke((M)m);
                    if (st.Tag == 0)
                    {
                        var old = w;
                        w = null;
                        old?.Close();
                        return vm = null;
                    }
                    var t = Tuple.Create((M)m, st.Item);
                    if (vm == null) vm = ViewModel.Of(t, bindings.Invoke(null), x => d(toMsg.Invoke((SG)x))); else vm.Update(t);
                    if (w == null)
                    {
                        var nw = w = (Window)(object)getWindow.Invoke(null);
                        nw.DataContext = vm;
                        nw.Closing += (_, e) =>
                        {
                            if (w != nw) return;
                            e.Cancel = true;
                            // After the event: the update may close this window, which WPF forbids while it is closing.
                            if (onCloseRequested != null) nw.Dispatcher.InvokeAsync(() => d(onCloseRequested.Value));
                        };
                    }
                    if (!w.IsVisible)
                    {
                        var cw = w;
                        if (isModal?.Value != true) cw.Show();
                        else cw.Dispatcher.InvokeAsync(() => { if (w == cw && !cw.IsVisible) cw.ShowDialog(); });
                    }
                    return vm;
                },
            };
        });
}

public static class Extensions
{
    /// <summary>A cmdIf that always dispatches the given message.</summary>
    public static FSharpFunc<string, Binding<M, G>> __n7b31ed3a109a43f685546bfc<G, M>(G msg, FSharpFunc<M, bool> canExec, object unused) =>
        Binding.cmdIf(FuncConvert.FromFunc((M _) => msg), canExec, null);
}

public static class Program
{
    /// <summary>An Elmish program whose view is the binding list.</summary>
    public static Program<Unit, M, G, FSharpList<Binding<M, G>>> mkProgramWpf<M, G>(
        FSharpFunc<Unit, Tuple<M, FSharpList<FSharpFunc<FSharpFunc<G, Unit>, Unit>>>> init,
        FSharpFunc<G, FSharpFunc<M, Tuple<M, FSharpList<FSharpFunc<FSharpFunc<G, Unit>, Unit>>>>> update,
        FSharpFunc<Unit, FSharpList<Binding<M, G>>> bindings) =>
        ProgramModule.mkProgram(init, update, FuncConvert.FromFunc((M m, FSharpFunc<G, Unit> d) => bindings.Invoke(null)));

    /// <summary>Runs the program on the window: sets window.DataContext to the view model built from the
    /// bindings, updates it after each message, and processes every message on the window's Dispatcher.</summary>
    public static void startElmishLoop<M, G>(ElmConfig config, Window window, Program<Unit, M, G, FSharpList<Binding<M, G>>> program)
    {
        ViewModel vm = null;
        var view = ProgramModule.view(program);
        var p = ProgramModule.withSetState(FuncConvert.FromAction((M m, FSharpFunc<G, Unit> d) =>
        {
            if (vm != null) vm.Update(m);
            else window.DataContext = vm = ViewModel.Of(m, view.Invoke(m).Invoke(d), x => d.Invoke((G)x));
        }), program);
        p = ProgramModule.withSyncDispatch(FuncConvert.FromFunc((FSharpFunc<G, Unit> d) => FuncConvert.FromAction((G x) =>
        {
            if (window.Dispatcher.CheckAccess()) d.Invoke(x);
            else window.Dispatcher.InvokeAsync(() => d.Invoke(x));
        })), p);
        ProgramModule.run(p);
    }
}
