using System.Collections.Generic;
using UnityEngine;

namespace sluaAux
{
    /// <summary>
    /// A Lua script bound to a GameObject (a window): folder/bindScript name the script under
    /// Resources/lua. The SortingOrderMono objects registered with the window are drawn above it, in
    /// the order they were added.
    /// </summary>
    public class luaMonoBehaviour : MonoBehaviour
    {
        public string bindScript;
        public string folder;

        private List<SortingOrderMono> _sortOrderMonos = new List<SortingOrderMono>();

        /// <summary>Runs the script with this behaviour as its argument ("local win = ...").</summary>
        public void loadLuaScript()
        {
            string path = folder + "/" + bindScript;
            TextAsset code = (TextAsset)Resources.Load(luaSvrManager.luaRoot + path);
            luaSvrManager.getInstance().luaSvr.luaState.doString(code.text, path, this);
        }

        public void AddSortOrderMono(SortingOrderMono mono)
        {
            if (!_sortOrderMonos.Contains(mono))
            {
                _sortOrderMonos.Add(mono);
            }
        }

        public void RemoveSortOrderMono(SortingOrderMono mono)
        {
            _sortOrderMonos.Remove(mono);
        }

        /// <summary>Numbers the registered objects 1, 2, ... above the window, closing the gaps of removals.</summary>
        public void ResetWinSortingOrder()
        {
            for (int i = 0; i < _sortOrderMonos.Count; i++)
            {
                _sortOrderMonos[i].sortingOrder = i + 1;
            }
        }
    }
}
