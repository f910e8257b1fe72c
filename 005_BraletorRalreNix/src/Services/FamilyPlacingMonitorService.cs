/*
 * Tracks whether Revit is in a family placing command and which family symbol is being placed, and
 * raises events for both. Two paths feed it. A DocumentChanged handler recognises type-changing
 * transactions by name and reads the symbol from the type selector, retrying on a short-lived
 * timer if needed. A polling timer started by StartMonitor compares the type selector's current id
 * with the active view's type id. Both paths push Revit API work through the dispatcher service,
 * and resolving a symbol sets placing mode, raises FamilySymbolPlacingIntoDocument and restarts
 * polling.
 */
using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Threading;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.RalreNix.Interfaces;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.Logger;
using UIFrameworkServices;

namespace Braletor.RalreNix.Services
{
    public class FamilyPlacingMonitorService : LogObject, IFamilyPlacingMonitorService, IDisposable
    {
        private IDispatcherService _dispatcherService;
        private bool _isInPlacingMode;
        private UIApplication _uiApp;

        /// <summary>
        /// The container must already supply a UIApplication, because the subscription happens
        /// here. The poll timer is created stopped until StartMonitor arms it.
        /// </summary>
        public FamilyPlacingMonitorService()
        {
            UIApp.Application.DocumentChanged += App_DocumentChanged;

            Checking = new BooleanWrapper {Flag = false};
            CurrentTypeTimer = new Timer(state =>
            {
                CheckIsInPlacingMode();
            }, null, Timeout.Infinite, Timeout.Infinite);
        }

        public bool IsInPlacingMode
        {
            get { return _isInPlacingMode; }
            private set
            {
                // Listeners are notified only on a real change, so repeated true results from
                // polling raise nothing.
                if (_isInPlacingMode == value)
                {
                    return;
                }
                _isInPlacingMode = value;
                OnIsInPlacingModeChanged();
            }
        }

        public UIApplication UIApp => _uiApp ?? (_uiApp = Container.GetService<UIApplication>());

        private BooleanWrapper Checking { get; }

        private Timer CurrentTypeTimer { get; }

        private IDispatcherService DispatcherService => _dispatcherService ??
            (_dispatcherService = Container.GetService<IDispatcherService>());

        private DateTime LastCheckingTime { get; set; }

        /// <summary>
        /// Type id of the last symbol seen; the poll uses it to notice that the user switched to
        /// another type while still placing.
        /// </summary>
        private int LastPlacingSymbolId { get; set; }

        public void Dispose()
        {
        }

        public void EndMonitor()
        {
            // Stops polling but keeps the timer, so StartMonitor can resume it.
            CurrentTypeTimer.Change(-1, -1);
        }

        public event EventHandler<FamilySymbol> FamilySymbolPlacingIntoDocument;

        public event EventHandler<bool> IsInPlacingModeChanged;

        public void StartMonitor()
        {
            // The first poll runs at once, then one follows every 1000 ms.
            CurrentTypeTimer.Change(0, 1000);
        }

        private void App_DocumentChanged(object sender, DocumentChangedEventArgs e)
        {
            var transactionName = e.GetTransactionNames().FirstOrDefault();
            if (CheckIsEnteringPlacingMode(transactionName))
            {
                Document document = e.GetDocument();
                FamilySymbol symbol;
                if ((symbol = ResolveCurrentlyPlacingFamilySymbol(document)) != null)
                {
                    OnFamilySymbolPlacingIntoDocument(symbol);
                }
                else
                {
                    // The type selector may not show the new type yet, so a separate timer retries
                    // every second. times starts at 10 and is decremented before each attempt,
                    // which gives nine attempts before the timer stops itself. Ticks that arrive
                    // while an attempt is still on the dispatcher are skipped without using up a
                    // try, and a successful attempt stops and disposes the timer.
                    Timer timer = null;
                    bool checking = false;
                    int times = 10;
                    timer = new Timer(s =>
                    {
                        if (!checking)
                        {
                            if (--times > 0)
                            {
                                checking = true;
                                DispatcherService.DispatcherInvoke(() =>
                                {
                                    try
                                    {
                                        FamilySymbol resolvedSymbol;
                                        if ((resolvedSymbol = ResolveCurrentlyPlacingFamilySymbol(document)) != null)
                                        {
                                            OnFamilySymbolPlacingIntoDocument(resolvedSymbol);
                                            timer?.Change(Timeout.Infinite, Timeout.Infinite);
                                            timer?.Dispose();
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Error(ex);
                                    }
                                    finally
                                    {
                                        checking = false;
                                    }
                                });
                            }
                            else
                            {
                                timer?.Change(Timeout.Infinite, Timeout.Infinite);
                                timer?.Dispose();
                            }
                        }
                    }, null, 0, 1000);
                }
            }
        }

        private bool CheckIsEnteringPlacingMode(string transactionName)
        {
            // Compares the first transaction name with a fixed pair of strings for Simplified
            // Chinese, US English and Traditional Chinese; any other UI language never enters
            // placing mode by this path.
            switch (UIApp.Application.Language)
            {
                case LanguageType.Chinese_Simplified:
                    return transactionName == "修改图元属性" || transactionName == "修改类型";

                case LanguageType.English_USA:
                    return transactionName == "Modify element attributes" || transactionName == "Change Type";

                case LanguageType.Chinese_Traditional:
                    return transactionName == "修改元素屬性" || transactionName == "變更類型";
            }
            return false;
        }

        private void CheckIsInPlacingMode()
        {
            // Skips a tick while the previous check is still queued or running on the dispatcher;
            // the flag is cleared in finally.
            if (Checking.Flag)
            {
                return;
            }

            Checking.Flag = true;
            DispatcherService.DispatcherInvoke(() =>
            {
                try
                {
                    var typeId = UIApp.ActiveUIDocument?.GetActiveView()?.GetTypeId();
                    if (typeId != null)
                    {
                        var curTypeId = TypeSelectorService.getCurrentTypeId();
                        // A current type id that differs from the active view's type id counts as
                        // placing; a missing view or equal ids count as not placing.
                        if (typeId.IntegerValue != curTypeId)
                        {
                            if (LastPlacingSymbolId != curTypeId && IsInPlacingMode)
                            {
                                // The user switched types while placing. Writing the field
                                // directly makes the setter below see a change, so listeners are
                                // told again and the new symbol is resolved.
                                _isInPlacingMode = false;
                            }
                            LastPlacingSymbolId = curTypeId;
                            IsInPlacingMode = true;
                            return;
                        }
                    }
                    IsInPlacingMode = false;
                }
                catch (Exception ex)
                {
                    Error(ex);
                    IsInPlacingMode = false;
                }
                finally
                {
                    Checking.Flag = false;
                }
            });
        }

        private void OnFamilySymbolPlacingIntoDocument(FamilySymbol symbol)
        {
            // Records the symbol so the poll does not mistake it for a type switch, then restarts
            // polling.
            LastPlacingSymbolId = symbol.Id.IntegerValue;
            IsInPlacingMode = true;
            FamilySymbolPlacingIntoDocument?.Invoke(this, symbol);
            StartMonitor();
        }

        private void OnIsInPlacingModeChanged()
        {
            // Captured before dispatching, so handlers receive the value that caused the change
            // even if it flips before the callback runs.
            var isInPlacingMode = IsInPlacingMode;
            DispatcherService.DispatcherInvoke(() =>
            {
                IsInPlacingModeChanged?.Invoke(this, isInPlacingMode);
                // On entering placing mode, the symbol is resolved from the active document. The
                // nested call normally finds the flag already true, so no further change event
                // follows.
                if (IsInPlacingMode)
                {
                    var document = UIApp.ActiveUIDocument?.Document;
                    if (document != null)
                    {
                        FamilySymbol symbol;
                        if ((symbol = ResolveCurrentlyPlacingFamilySymbol(document)) != null)
                        {
                            OnFamilySymbolPlacingIntoDocument(symbol);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// These attributes let the catch block receive corrupted state exceptions, such as access
        /// violations from the native type selector call, on .NET Framework.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private FamilySymbol ResolveCurrentlyPlacingFamilySymbol(Document document)
        {
            try
            {
                var typeId = TypeSelectorService.getCurrentTypeId();
                // An id of zero or less, or an element that is not a FamilySymbol, yields null.
                if (typeId > 0)
                {
                    FamilySymbol symbol;
                    if ((symbol = document.GetElement(new ElementId(typeId)) as FamilySymbol) != null)
                    {
                        return symbol;
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                Error(ex);
                return null;
            }
        }

        /// <summary>
        /// Reference holder that lets the timer callback and the dispatcher callback share one
        /// flag.
        /// </summary>
        private class BooleanWrapper
        {
            public bool Flag { get; set; }
        }
    }
}
