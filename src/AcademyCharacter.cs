/*
 * Moves an academy student over a graph of Node objects. It claims a random unoccupied destination
 * node, steps to whichever neighbor lies closest to that destination, and idles for a random time
 * when it arrives. Update runs the cycle: count down the idle timer, move toward the next node,
 * then release the old claim and pick a new destination. Spawn has to place the character before
 * it can walk. If no destination is free, the object deactivates itself.
 */
using System.Collections.Generic;
using UnityEngine;
using Talsaren;

public class AcademyCharacter : AcademyObject {
    const float MovementSpeed = 3.0f;

    public Sprite Portrait;

    Animator _anim;

    //Movements
    Node _currentNode;
    Node _destinationNode;
    Node _nextNode;
    float _idleTimer;

    void Awake() {
        Portrait = transform.GetChild(0).GetComponent<SpriteRenderer>().sprite;
        _anim = GetComponentInChildren<Animator>();
        _anim.SetBool("IsMove", false);
    }

    void Update() {
        // While the idle timer runs, the character neither moves nor picks a new goal.
        if(_idleTimer>0) {
            _idleTimer -= Time.deltaTime;
        }
        else {
            if(_nextNode!=null) {
                transform.position = Vector3.MoveTowards(transform.position, _nextNode.transform.position, MovementSpeed*Time.deltaTime);
                if(transform.position==_nextNode.transform.position) {
                    _currentNode = _nextNode;
                    _nextNode = null;
                    if(_currentNode==_destinationNode) {
                        Wait();
                    }
                    else {
                        FindNextNode();
                    }
                }
            }
            else {
                // The goal was reached and idling is over, so the claim is freed before choosing
                // again, letting other students pick this node.
                if(_destinationNode!=null) {
                    _destinationNode.IsOccupied = false;
                }
                FindDestination();
                FindNextNode();
            }
        }
    }

    public void Spawn(Node start) {
        _currentNode = start;
        transform.position = _currentNode.transform.position;
        FindDestination();
        // A student that found no free spot has put itself away and takes no step.
        if (gameObject.activeSelf) FindNextNode();
    }

    /// <summary>
    /// Picks the neighbor with the smallest straight-line distance to the destination and keeps the
    /// lowest index on ties. Index 0 seeds the search, so the current node needs at least one
    /// neighbor.
    /// </summary>
    void FindNextNode() {
        var nextIndex = 0;
        var dist = Vector3.Distance(_currentNode.Neighbors[0].transform.position, _destinationNode.transform.position);
        for(int i=0;i<_currentNode.Neighbors.Length;++i) {
            var tmpDist = Vector3.Distance(_currentNode.Neighbors[i].transform.position, _destinationNode.transform.position);
            if(tmpDist<dist) {
                dist = tmpDist;
                nextIndex = i;
            }
        }
        
        _nextNode = _currentNode.Neighbors[nextIndex];
        transform.LookAt(_nextNode.transform);
    }

    /// <summary>
    /// Collects the unoccupied destination nodes from the AcademyController and claims one at
    /// random, marking it occupied so no other student chooses it. The integer Random.Range
    /// excludes its upper bound, so every listed node can be chosen. With none free, the character
    /// idles and deactivates.
    /// </summary>
    void FindDestination() {
        var destinations = Singleton<AcademyController>.Instance.DestinationNodes;
        List<Node> availablePlace = new List<Node>();

        for(int i=0;i<destinations.Length;++i) {
            if(!destinations[i].IsOccupied) {
                availablePlace.Add(destinations[i]);
            }
        }

        if(availablePlace.Count>0) {
            var placeIndex = Random.Range(0, availablePlace.Count);
            _destinationNode = availablePlace[placeIndex];
            _destinationNode.IsOccupied = true;
            _anim.SetBool("IsMove", true);
        }
        else {
            Wait();
            gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Stops the walk animation and sets an idle time drawn between 0 and 5 seconds.
    /// </summary>
    void Wait() {
        _anim.SetBool("IsMove", false);
        _idleTimer = Random.Range(0f, 5f);
    }

    public void ReceiveMessage(string message) {
        Debug.Log(gameObject.name + " received " + message);
    }
}
