/*
 * Routes a newly created water pipe between two connectors inside a case. The constructor collects
 * the case's pipes and components as possible blockers, updates pipe pathing and creates the pipe.
 * Each HandleInput picks bend or remove mode, previews a node on the case face turned most toward
 * the camera, adds, drags or removes nodes while keeping an undo stack of pipe saves, and then
 * re-tests blockers to decide whether Accept is enabled. A pipe that is not rigid is accepted
 * automatically once it is unblocked, and OnStateDestroy destroys the pipe unless it was accepted.
 */
using System;
using System.Collections.Generic;
using PCBS;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class RoutePipeState : WorkingOnComputerStateBase {

    /// <summary>
    /// Pipe snapshots taken before each edit; the newest is at the end and OnUndo pops it.
    /// </summary>
    private List<WaterPipeSave> m_undoStack = new List<WaterPipeSave>();

    private enum Mode {
        BEND,
        REMOVE
    }
    private Mode m_mode;

    private WaterPipe m_pipe;
    private Transform m_node;
    private Plane m_nodePlane;

    private ComponentPC[] m_components;
    private WaterPipe[] m_pipes;
    private bool m_accepted;

    IBlocker [] m_currentBlockers = null;

    public RoutePipeState(Case caseC, Camera camera, WaterConnector from, WaterConnector to)
            : base(caseC, camera) {
        m_pipes = caseC.GetComponentsInChildren<WaterPipe>();
        m_components = caseC.GetComponentsInChildren<ComponentPC>();
        caseC.m_pipePathing.UpdateBlocking(caseC);
        // The pipe exists in the scene from here on, whether or not it is later accepted.
        m_pipe = WaterPipe.Create(caseC, caseC.transform, from, to, ctrl.GetPipeType(), ctrl.GetPipeConnectorType());

        // Makes the first UpdateAcceptStatus skip blocker testing, so Accept starts disabled.
        m_skipAcceptTest = true;
    }

    protected override void HandleInput() {
        var cameraRay = UnityEngine.Camera.main.ScreenPointToRay(InputModule.GetLocalCursorPos());

        if (PCBSInput.m_assemblyMode.IsDown())
            SetMode(Mode.BEND);
        else if (PCBSInput.m_disassemblyMode.IsDown())
            SetMode(Mode.REMOVE);

        Vector3 editUp;
        var editNormal = GetEditNormal(out editUp);

        Vector3 previewPoint = Vector3.zero;
        bool controlPoint = false;
        // A preview is shown only while the action button is not held, the pipe is rigid and
        // PreviewAddNode finds a point.
        bool previewActive = !PCBSInput.m_action.IsHeld() && m_pipe.IsRigid() && m_pipe.PreviewAddNode(m_camera, cameraRay, out previewPoint, out controlPoint);
        // In remove mode the preview appears only when PreviewAddNode reports no control point;
        // otherwise it is hidden.
        if(m_mode == Mode.BEND)
            CommonUI.PipeNodePreview.GetComponent<PipeNodePreview>().SetMode(controlPoint ? PipeNodePreview.Mode.CONTROL : PipeNodePreview.Mode.ASSEMBLY);
        else if(!controlPoint)
            CommonUI.PipeNodePreview.GetComponent<PipeNodePreview>().SetMode(PipeNodePreview.Mode.REMOVE);
        else
            previewActive = false;

        CommonUI.PipeNodePreview.SetActive(previewActive);
        if (previewActive) {
            CommonUI.PipeNodePreview.transform.position = previewPoint;
            CommonUI.PipeNodePreview.transform.LookAt(previewPoint + editNormal);
        }

        if (PCBSInput.m_action.IsDown() && m_pipe.IsRigid()) {
            if (m_mode == Mode.BEND) {
                // The snapshot is taken before AddNode and popped again if no node comes back, so
                // a click that adds nothing leaves no undo entry.
                m_undoStack.Add(m_pipe.Save(m_case));

                bool addedControlPoint;
                m_node = m_pipe.AddNode(m_camera, cameraRay, out addedControlPoint);
                CommonUI.PipeDepthHint.SetNodes(m_pipe.GetPrevNext(m_node));
                if (m_node) {
                    // The drag plane passes through the node and faces the edit normal; dragging
                    // later raycasts the cursor onto it.
                    m_nodePlane = new Plane(editNormal, m_node.transform.position);
                } else {
                    m_undoStack.RemoveAt(m_undoStack.Count - 1);
                }

                m_skipAcceptTest = true;
            } else if (m_mode == Mode.REMOVE) {
                bool hitControlPoint = false;
                // In remove mode AddNode supplies the node; without the control-point flag it is
                // removed only after a long press, with the snapshot taken inside the callback,
                // while a control point is removed at once with no snapshot.
                m_node = m_pipe.AddNode(m_camera, cameraRay, out hitControlPoint);
                if (m_node) {
                    if(!hitControlPoint) {
                        // A local copy is captured because m_node is cleared just below, before
                        // the long press callback can run.
                        var node = m_node;
                        GameController.Get().DoAfterLongPress(() => {
                            m_undoStack.Add(m_pipe.Save(m_case));
                            m_pipe.RemoveNode(node);
                        });
                    } else {
                        m_pipe.RemoveNode(m_node);
                    }
                    m_node = null;
                }
            }
        }


        // While held, LockRotate is given whether the rotate key is held, and the node follows the
        // cursor ray's hit on the drag plane, constrained by the case's pipe pathing.
        if (m_node && PCBSInput.m_action.IsHeld()) {
            CommonUI.PipeDepthHint.gameObject.SetActive(true);
            m_camera.GetComponent<CameraOrbit>().LockRotate(PCBSInput.m_cameraRotate.IsHeld());

            float d;
            // A ray parallel to the plane misses, and the node keeps its last position.
            if (m_nodePlane.Raycast(cameraRay, out d)) {
                m_node.position = m_case.m_pipePathing.Constrain(m_pipe.GetPipeDesc(), cameraRay.origin + cameraRay.direction * d);
            }

            CommonUI.PipeDepthHint.transform.position = m_node.position;
            CommonUI.PipeDepthHint.transform.LookAt(CommonUI.PipeDepthHint.transform.position + m_nodePlane.normal, editUp);
            CommonUI.PipeDepthHint.UpdateGuide(m_node);
        } else {
            CommonUI.PipeDepthHint.gameObject.SetActive(false);
            m_camera.GetComponent<CameraOrbit>().LockRotate(false);
            // Automatically save the modifications when letting go of the mouse button.
            if (m_node) m_pipe.FinishEdit(m_node);
            m_node = null;
        }

        UpdateAcceptStatus();

        // A pipe that is not rigid skips manual editing: once Accept becomes interactable it is
        // accepted; while blocked the routing UI is shown in bend mode without undo.
        if (!m_pipe.IsRigid()) {
            if (WorkshopUI.m_pipeRouting.m_accept.interactable) {
                OnAccept();
            } else if (m_currentBlockers != null) {
                SetMode(Mode.BEND);
                WorkshopUI.m_pipeRouting.gameObject.SetActive(true);
                WorkshopUI.m_pipeRouting.m_undo.gameObject.SetActive(false);
            }
        }
        else {
            WorkshopUI.m_pipeRouting.gameObject.SetActive(true);
            // Undo is shown only when there is a snapshot to restore.
            WorkshopUI.m_pipeRouting.m_undo.gameObject.SetActive(m_undoStack.Count > 0);
        }
    }

    private void SetMode(Mode mode) {
        var ui = WorkshopUI.m_pipeRouting;
        ui.m_bend.SetOn(mode == Mode.BEND);
        ui.m_removeCorner.SetOn(mode == Mode.REMOVE);

        m_mode = mode;
        var actions = new List<WorldInteraction>();

        if (!m_pipe.IsRigid())
        {
            if(!m_skipAcceptTest)
                actions.Add(new WorldInteraction(I2.Loc.ScriptLocalization.InWorldActions.CANT_ROUTE_FLEXIBLE_PIPE, WorldInteraction.Control.NONE, () => { }));
        } else if (m_mode == Mode.BEND) {
            actions.Add(new WorldInteraction(I2.Loc.ScriptLocalization.InWorldActions.BEND_PIPE, WorldInteraction.Control.DRAG_DEFAULT, () => { }));
        } else {
            actions.Add(new WorldInteraction(I2.Loc.ScriptLocalization.InWorldActions.REMOVE_BEND, WorldInteraction.Control.HOLD_DEFAULT, () => { }));
        }
        CommonUI.ShowWorldInteractionInfo(actions);
    }

    /// <summary>
    /// Of the six signed case axes (plus and minus right, up and forward), picks the one most
    /// aligned with the direction back toward the camera; editUp is a matching perpendicular case
    /// axis. With the camera looking along the case's minus forward axis, i = 4 wins with dot 1,
    /// giving forward and up. Because d starts at 0, zero vectors are returned if no axis has a
    /// positive dot.
    /// </summary>
    private Vector3 GetEditNormal(out Vector3 editUp) {
        var editNormal = Vector3.zero;
        editUp = Vector3.zero;
        float d = 0.0f;
        var cameraNormal = -Camera.main.transform.forward;
        for (int i = 0; i < 6; i++) {
            Vector3 n, u;
            // i / 2 selects the axis pair and an odd i flips both signs: i = 3 gives minus up with
            // minus right. The default branch is never reached, since i / 2 is at most 2.
            switch (i / 2) {
                case 0:
                    n = m_case.transform.right;
                    u = m_case.transform.up;
                    break;
                case 1:
                    n = m_case.transform.up;
                    u = m_case.transform.right;
                    break;
                case 2:
                    n = m_case.transform.forward;
                    u = m_case.transform.up;
                    break;
                default:
                    n = Vector3.zero;
                    u = Vector3.zero;
                    break;
            }
            if (i % 2 > 0) {
                n *= -1.0f;
                u *= -1.0f;
            }
            var d2 = Vector3.Dot(n, cameraNormal);
            if (d2 > d) {
                d = d2;
                editNormal = n;
                editUp = u;
            }
        }
        return editNormal;
    }

    protected override void OnCameraRotate() {
        CommonUI.PipeNodePreview.SetActive(false);
    }

    bool m_skipAcceptTest;
    void UpdateAcceptStatus()
    {
        // The skip is consumed once: Accept is disabled and the cached blockers cleared, so the
        // next call recomputes and redraws.
        if (m_skipAcceptTest)
        {
            m_skipAcceptTest = false;
            WorkshopUI.m_pipeRouting.m_accept.interactable = false;
            m_currentBlockers = null;
            return;
        }

        var blockerEnumerator = m_pipe.CurrentBlockers(m_case, m_components, m_pipes);
        if (m_pipe.TouchesSelf())
        {
            // A pipe that touches itself is listed as its own blocker.
            blockerEnumerator = blockerEnumerator.Concat(new IBlocker[] { m_pipe });
        }
        var blockers = blockerEnumerator.ToArray();

        // The same blockers in the same order mean nothing is redrawn and the Accept state is
        // kept.
        if (m_currentBlockers != null && m_currentBlockers.SequenceEqual(blockers))
            return;

        m_currentBlockers = blockers;

        // Update the blocking visualization.
        bool isBlocked = m_currentBlockers.Any();
        if (isBlocked)
        {
            m_selected = m_pipe;
            SetSelected(null);

            bool blockedByBox = false;
            foreach (var blocker in m_currentBlockers)
            {
                blocker.ShowBlocking(true);
                if (blocker == m_case)
                {
                    blockedByBox = true;
                }
            }
            // If the pipe is blocked by the box, show this instead of green/red.
            if (blockedByBox) {
                m_pipe.SetOutline(true, cakeslice.CustomOutline.MASK);
            } else
            {
                m_pipe.ShowBlocking(true);
            }
        } else
        {
            SetSelected(m_pipe);
        }

        // Change accept button interactable status.
        WorkshopUI.m_pipeRouting.m_accept.interactable = !isBlocked;
    }

    protected override bool AllowCameraRotation()
    {
        // The camera may rotate only while no node is being dragged.
        return m_node == null;
    }

    protected override void SetSelected(ISelectable comp)
    {
        base.SetSelected(comp);
    }

    protected override void SetToolTip(ISelectable selectable)
    {
        /* nop */
    }

    public override void OnStateEnter() {
        base.OnStateEnter();

        WorkshopUI.m_workingOnPC.gameObject.SetActive(false);
        var ui = WorkshopUI.m_pipeRouting;
        // Listeners are added here and removed in OnStateExit, so entering again does not stack
        // handlers.
        ui.m_accept.onClick.AddListener(OnAccept);
        ui.m_undo.onClick.AddListener(OnUndo);

        ui.m_bend.m_onClick = () => {
            SetMode(Mode.BEND);
        };
        ui.m_bend.SetKey(PCBSInput.m_assemblyMode);
        // The bend and remove buttons are hidden for pipes that are not rigid.
        ui.m_bend.gameObject.SetActive(m_pipe.IsRigid());
        ui.m_removeCorner.m_onClick = () => {
            SetMode(Mode.REMOVE);
        };
        ui.m_removeCorner.SetKey(PCBSInput.m_disassemblyMode);
        ui.m_removeCorner.gameObject.SetActive(m_pipe.IsRigid());

        SetMode(Mode.BEND);

        if (m_pipe.IsRigid())
        {
            GameController.Get().ShowTutorial(GameTutorial.CWC_RIGID_TUBING);
        }
    }

    private void OnAccept() {
        m_accepted = true;
        ctrl.GoToPreviousState();
    }

    private void OnUndo() {
        if (m_undoStack.Count > 0) {
            // Pops the newest snapshot, reloads the pipe from it and skips the next accept test.
            WaterPipeSave key = m_undoStack[m_undoStack.Count - 1];
            m_undoStack.RemoveAt(m_undoStack.Count - 1);
            m_pipe.Load(m_case, key);
            m_skipAcceptTest = true;
        }
    }

    public override void OnStateExit() {
        base.OnStateExit();

        m_pipe.SetHighlighted(false);
        WorkshopUI.m_pipeRouting.gameObject.SetActive(false);
        WorkshopUI.m_pipeRouting.m_accept.onClick.RemoveListener(OnAccept);
        WorkshopUI.m_pipeRouting.m_undo.onClick.RemoveListener(OnUndo);

        CommonUI.PipeNodePreview.SetActive(false);
        CommonUI.PipeDepthHint.gameObject.SetActive(false);
        CommonUI.ShowWorldInteractionInfo(new List<WorldInteraction>());

        // Clears blocking highlights on everything UpdateAcceptStatus could have marked as a
        // blocker.
        foreach (var item in m_components) {
            item.ShowBlocking(false);
        }
        foreach (var item in m_pipes) {
            item.ShowBlocking(false);
        }
        m_case.ShowBlocking(false);

        m_undoStack.Clear();
        SetSelected(null);
    }

    public override void OnStateDestroy() {
        base.OnStateDestroy();

        // An unaccepted pipe is destroyed here, so cancelled routing leaves nothing behind.
        if (!m_accepted) {
            GameObject.DestroyImmediate(m_pipe.gameObject);
        }
    }
}
