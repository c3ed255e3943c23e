/*
 * Drives a demo of AY_GridView. Awake finds the control panel widgets by child path, routes their
 * buttons to one dispatcher, initialises the grid with 100 captions and subscribes to its click
 * and selection events. Insert and scroll read an integer from their input fields, falling back to
 * 0, and pass it to the grid. Remove acts on the grid's current selection, and its button is
 * clickable only while the selected index is zero or more.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SYVORIX;

public class AY_GridViewDemo : MonoBehaviour
{
    private AY_GridView gridView;
    private InputField insertInput;
    private InputField scrollInput;
    private Button insertBtn;
    private Button scrollBtn;
    private Button removeBtn;
    private Toggle multiSelectionToggle;

    void Awake()
    {
        // Each lookup throws a NullReferenceException if the child path is missing, so the prefab
        // hierarchy must match these strings.
        insertInput = transform.Find("CtrlPanel/InsertGroup/InputField").GetComponent<InputField>();
        insertBtn = transform.Find("CtrlPanel/InsertGroup/Button").GetComponent<Button>();
        removeBtn = transform.Find("CtrlPanel/RemoveBtn").GetComponent<Button>();
        scrollInput = transform.Find("CtrlPanel/ScrollGroup/InputField").GetComponent<InputField>();
        scrollBtn = transform.Find("CtrlPanel/ScrollGroup/Button").GetComponent<Button>();
        multiSelectionToggle = transform.Find("CtrlPanel/MultiSelectionToggle").GetComponent<Toggle>();

        // Starts disabled because nothing is selected yet; OnSelectChanged enables it later.
        removeBtn.interactable = false;
        insertInput.text = "0";
        scrollInput.text = "0";
        insertBtn.onClick.AddListener(() =>
        {
            OnCtrlBtnClick("insert");
        });
        scrollBtn.onClick.AddListener(() =>
        {
            OnCtrlBtnClick("scroll");
        });
        removeBtn.onClick.AddListener(() =>
        {
            OnCtrlBtnClick("remove");
        });
        multiSelectionToggle.onValueChanged.AddListener(OnMultiSelectionChanged);

        gridView = transform.Find("GridView").GetComponent<AY_GridView>();
        gridView.Init();

        // The last argument is true for indices 0 to 19 and false for 20 to 99.
        for (int i = 0; i < 100; ++i)
        {
            if (i < 20)
            {
                gridView.AddItem("Caption_" + i, null, null, true);
            }
            else
            {
                gridView.AddItem("Caption_" + i, null, null, false);
            }
        }
        gridView.onItemPointerClick.AddListener(OnItemClick);
        gridView.onSelectChanged.AddListener(OnSelectChanged);
    }

    private void OnItemClick(AY_GridView.GridItem item)
    {
        Debug.Log("Item Click:" + item);
    }

    private void OnSelectChanged(int selectedIndex)
    {
        removeBtn.interactable = (selectedIndex >= 0);
    }

    private void OnCtrlBtnClick(string act)
    {
        int itemOrder;
        if (act == "insert")
        {
            // int.Parse throws on empty or non-numeric text such as "abc" and on values outside
            // int range; any such failure becomes order 0.
            try
            {
                itemOrder = int.Parse(insertInput.text);
            }
            catch (Exception)
            {
                itemOrder = 0;
            }

            gridView.AddItem(itemOrder, "New Item", null, null, true);
        }
        else if (act == "scroll")
        {
            try
            {
                itemOrder = int.Parse(scrollInput.text);
            }
            catch (Exception)
            {
                itemOrder = 0;
            }

            gridView.ScrollTo(itemOrder);
        }
        else if (act == "remove")
        {
            // -1 means no selection, so with nothing selected this branch does nothing.
            if (gridView.selectedIndex != -1)
            {
                gridView.RemoveItem(gridView.selectedIndex);
            }
        }
    }

    private void OnMultiSelectionChanged(bool value)
    {
        gridView.allowMultipleSelection = value;
    }
}
